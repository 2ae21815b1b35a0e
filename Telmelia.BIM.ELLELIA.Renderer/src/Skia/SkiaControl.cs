/*
 * Draws an ISkiaRenderable inside a WPF element by letting Skia paint straight into the back
 * buffer of a WriteableBitmap, then recording that bitmap into a DrawingGroup that OnRender
 * replays. Each render pass and each change to the three dependency properties calls RenderCanvas.
 * RenderCanvas sizes the bitmap from the actual size, optionally scaled to device pixels, and
 * reuses the bitmap and Skia surface until that size changes. It then clears the surface and hands
 * it to the renderable. The surface is dropped whenever the visual parent changes, so the next
 * render builds a new one.
 */
using SkiaSharp;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia;

/// <summary>
/// Control for Skia
/// </summary>
public sealed class SkiaControl : FrameworkElement {
    public static readonly DependencyProperty RenderBackgroundProperty =
        DependencyProperty.Register(nameof(RenderBackground), typeof(Color?), typeof(SkiaControl), new FrameworkPropertyMetadata(null, RerenderCanvas));

    public static readonly DependencyProperty PixelScalingProperty =
        DependencyProperty.Register(nameof(PixelScaling), typeof(bool), typeof(SkiaControl), new FrameworkPropertyMetadata(false, RerenderCanvas));

    public static readonly DependencyProperty RenderableProperty =
        DependencyProperty.Register(nameof(Renderable), typeof(ISkiaRenderable), typeof(SkiaControl), new FrameworkPropertyMetadata(null, RerenderCanvas));

    private readonly bool _designMode;

    /// <summary>
    /// OnRender hands this group to WPF. RenderCanvas refills it through Open, which replaces its
    /// earlier content, so calls made outside OnRender still change what is shown.
    /// </summary>
    private readonly DrawingGroup _backingStore = new();
    private WriteableBitmap _renderTarget;
    /// <summary>
    /// Wraps the bitmap's back buffer memory, so it must be disposed and rebuilt whenever the
    /// bitmap is replaced.
    /// </summary>
    private SKSurface _surface;
    /// <summary>
    /// Pixel size of the current bitmap; a mismatch with the newly computed size triggers a new
    /// bitmap.
    /// </summary>
    private SKSizeI _lastSize;

    /// <summary>
    /// Initialize a new instance of the <see cref="SkiaControl"/> class.
    /// </summary>
    public SkiaControl() {
        _designMode = DesignerProperties.GetIsInDesignMode(this);

    }

    /// <summary>
    /// Render background color of the control (if null, then transparent black)
    /// </summary>
    public Color? RenderBackground {
        get => (Color?)GetValue(RenderBackgroundProperty);
        set => SetValue(RenderBackgroundProperty, value);
    }

    /// <summary>
    /// Gets/sets whether to scale by system pixel size
    /// </summary>
    public bool PixelScaling {
        get => (bool)GetValue(PixelScalingProperty);
        set => SetValue(PixelScalingProperty, value);
    }

    /// <summary>
    /// Gets/sets the internal <see cref="ISkiaRenderable"/>
    /// </summary>
    public ISkiaRenderable Renderable {
        get => (ISkiaRenderable)GetValue(RenderableProperty);
        set => SetValue(RenderableProperty, value);
    }

    /// <inheritdoc/>
    protected override void OnVisualParentChanged(DependencyObject oldParent) {
        // The surface is rebuilt over the same back buffer on the next RenderCanvas call.
        _surface?.Dispose();
        _surface = null;
        base.OnVisualParentChanged(oldParent);
    }

    /// <inheritdoc/>
    protected override void OnRender(DrawingContext drawingContext) {
        base.OnRender(drawingContext);

        RenderCanvas();
        drawingContext.DrawDrawing(_backingStore);
    }

    /// <summary>
    /// Perform the rendering to the control
    /// </summary>
    public void RenderCanvas() {
        if (_designMode) {
            return; //break out in design mode
        }

        if (Visibility != Visibility.Visible) {
            return; //don't render unless is visible
        }

        if (Parent == null) { // have not set the parent yet
            return;
        }

        if (TryCreateSizeI(out SKSizeI sizeI, out double dpiX, out double dpiY) == false) {
            return;
        }

        // The bitmap carries the computed dpi, so a 150x150 pixel bitmap at 144 dpi still covers
        // 100x100 device-independent units.
        if (_lastSize != sizeI || _renderTarget == null) {
            _lastSize = sizeI;
            _renderTarget = new WriteableBitmap(sizeI.Width, sizeI.Height, dpiX, dpiY, PixelFormats.Pbgra32, null);
            _surface?.Dispose();
            _surface = null;
        }

        // Skia writes to the back buffer only between Lock and Unlock; AddDirtyRect marks the
        // whole bitmap as changed before it is released.
        _renderTarget.Lock();
        // Width and height must match the bitmap, since the surface writes directly into its back
        // buffer with the bitmap's stride.
        SKImageInfo imageInfo = new(sizeI.Width, sizeI.Height);
        if (_surface == null) {
            _surface = SKSurface.Create(imageInfo, _renderTarget.BackBuffer, _renderTarget.BackBufferStride);
        }

        // The canvas state is saved here and restored on dispose, so transforms or clips set by
        // the renderable do not carry into the next frame.
        using (new SKAutoCanvasRestore(_surface.Canvas, true)) {
            _surface.Canvas.Clear(RenderBackground?.ConvertToSkColor() ?? SKColor.Empty);
            Renderable?.Render(_surface);
        }
        _renderTarget.AddDirtyRect(new Int32Rect(0, 0, sizeI.Width, sizeI.Height));
        _renderTarget.Unlock();

        using DrawingContext drawingContext = _backingStore.Open();
        // Width and Height are in device-independent units (pixels * 96 / dpi), so a scaled bitmap
        // maps back to the control's size.
        drawingContext.DrawImage(_renderTarget, new Rect(0, 0, _renderTarget.Width, _renderTarget.Height));
    }

    /// <summary>
    /// Gets the mouse location of this control
    /// </summary>
    /// <returns>X,Y location of the mouse</returns>
    public Vector2 GetMouseLocation() {
        // The position is in device-independent units relative to the control, not bitmap pixels
        // when PixelScaling is on.
        Point location = Mouse.GetPosition(this);
        return new Vector2((float)location.X, (float)location.Y);
    }

    /// <summary>
    /// Fails on zero, negative, NaN or infinite size, or when scaling has no presentation source.
    /// Example: 200.7 x 100 at 150% (M11 = 1.5) gives 301 x 150 pixels at 144 dpi; without scaling
    /// it truncates to 200 x 100 at 96 dpi.
    /// </summary>
    private bool TryCreateSizeI(out SKSizeI sizeI, out double dpiX, out double dpiY) {
        sizeI = SKSizeI.Empty;
        dpiX = double.NaN;
        dpiY = double.NaN;

        double width = ActualWidth;
        double height = ActualHeight;
        if (!IsPositive(width) || !IsPositive(height)) {
            return false;
        }

        if (PixelScaling == false) {
            sizeI = new SKSizeI((int)width, (int)height);
            dpiX = 96;
            dpiY = 96;
            return true;
        }

        PresentationSource source = PresentationSource.FromVisual(this);
        CompositionTarget target = source?.CompositionTarget;
        if (target == null) {
            return false;
        }

        Matrix matrix = target.TransformToDevice;
        double scaleWidth = matrix.M11;
        double scaleHeight = matrix.M22;
        sizeI = new SKSizeI((int)(width * scaleWidth), (int)(height * scaleHeight));
        dpiX = 96 * scaleWidth;
        dpiY = 96 * scaleHeight;
        return true;
    }

    /// <summary>
    /// Shared change callback of all three dependency properties, so setting the background,
    /// scaling mode or renderable redraws immediately.
    /// </summary>
    private static void RerenderCanvas(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs) {
        if (eventArgs.OldValue == eventArgs.NewValue) {
            return;
        }

        if (dependencyObject is not SkiaControl skiaControl) {
            return;
        }

        skiaControl.RenderCanvas();
    }

    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "-")]
    private static bool IsPositive(double value) {
        return double.IsNaN(value) == false && double.IsInfinity(value) == false && 0 < value;
    }
}
