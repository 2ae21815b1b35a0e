/*
 * Renders Skia content on the CPU into a WriteableBitmap whose back buffer backs an SKSurface. The
 * finished bitmap is recorded into a retained DrawingGroup that OnRender draws. The bitmap and
 * surface are kept between renders and rebuilt when the pixel size changes. The surface is also
 * dropped when the visual parent changes. Changes to the three dependency properties call
 * RenderCanvas through SkiaControlHelper.RerenderCanvas.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia
{
    /// <summary>
    /// Draw the canvas.
    /// </summary>
    public sealed class SkiaControlCpu : FrameworkElement, ISkiaControl
    {
        #region Constructors

        /// <inheritdoc />
        public SkiaControlCpu()
        {
            // Read once at construction, and RenderCanvas returns immediately whenever it is true.
            _designMode = DesignerProperties.GetIsInDesignMode(this);
        }

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Identifies the <see cref="RenderBackground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RenderBackgroundProperty = DependencyProperty.Register(nameof(RenderBackground), typeof(Color?), typeof(SkiaControlCpu), new FrameworkPropertyMetadata(default(Color?), SkiaControlHelper.RerenderCanvas));

        /// <summary>
        /// Identifies the <see cref="PixelScaling"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PixelScalingProperty = DependencyProperty.Register(nameof(PixelScaling), typeof(bool), typeof(SkiaControlCpu), new FrameworkPropertyMetadata(default(bool), SkiaControlHelper.RerenderCanvas));

        /// <summary>
        /// Identifies the <see cref="Renderable"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RenderableProperty = DependencyProperty.Register(nameof(Renderable), typeof(ISkiaRenderable), typeof(SkiaControlCpu), new FrameworkPropertyMetadata(default(ISkiaRenderable), SkiaControlHelper.RerenderCanvas));

        /// <summary>
        /// If provided, canvas will be filled with color before drawing <see cref="Renderable"/>.
        /// </summary>
        public Color? RenderBackground
        {
            get => (Color?) GetValue(RenderBackgroundProperty);
            set => SetValue(RenderBackgroundProperty, value);
        }

        /// <summary>
        /// Check if pixel scaling should be performed.
        /// </summary>
        public bool PixelScaling
        {
            get => (bool) GetValue(PixelScalingProperty);
            set => SetValue(PixelScalingProperty, value);
        }

        /// <summary>
        /// Provider of the <see cref="SKSurface"/> where <see cref="Renderable"/> will draw at.
        /// </summary>
        public ISkiaRenderable Renderable
        {
            get => (ISkiaRenderable) GetValue(RenderableProperty);
            set => SetValue(RenderableProperty, value);
        }

        #endregion
        #region Protected Methods

        /// <inheritdoc />
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // Only the surface is dropped here. The bitmap stays, and the next render wraps a new
            // surface around the same back buffer.
            _surface?.Dispose();
            _surface = null;
            base.OnVisualParentChanged(oldParent);
        }

        /// <inheritdoc />
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Because the backing store is a retained DrawingGroup, later RenderCanvas calls that
            // reopen it change what is shown without another OnRender pass.
            base.OnRender(drawingContext);
            RenderCanvas();

            drawingContext.DrawDrawing(_backingStore);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Render the control.
        /// </summary>
        public void RenderCanvas()
        {
            // A hidden or unparented control keeps its last recorded drawing.
            if (_designMode || Visibility != Visibility.Visible || Parent == null)
                return;

            // When the layout size or device transform is not usable yet, nothing is drawn and the
            // previous content stays.
            if (!this.TryCreateSizeI(out SKSizeI sizeI, out double dpiX, out double dpiY))
                return;

            // The surface wraps the old bitmap's back buffer. It has to be disposed whenever the
            // bitmap is replaced, or Skia would keep writing into the released buffer.
            if (_lastSize != sizeI || _renderTarget == null)
            {
                _lastSize = sizeI;
                // The DPI from TryCreateSizeI makes a scaled bitmap of more pixels still cover the
                // control's layout size.
                _renderTarget = new WriteableBitmap(sizeI.Width, sizeI.Height, dpiX, dpiY, PixelFormats.Pbgra32, null);

                _surface?.Dispose();
                _surface = null;
            }

            using (var drawingContext = _backingStore.Open())
            {
                // The back buffer may only be written while the bitmap is locked, and it is
                // unlocked after the dirty rectangle is added.
                _renderTarget.Lock();
                // Uses Skia's platform-default colour type with premultiplied alpha, matching the
                // bitmap's Pbgra32 layout.
                var info = new SKImageInfo(sizeI.Width, sizeI.Height);

                if (_surface == null)
                    _surface = SKSurface.Create(info, _renderTarget.BackBuffer, _renderTarget.BackBufferStride);

                // SKAutoCanvasRestore undoes any canvas state changes made by the renderable, so
                // each render starts from the same state.
                using (new SKAutoCanvasRestore(_surface.Canvas, true))
                {
                    // Without a background colour the canvas is cleared to SKColor.Empty, so
                    // earlier frames do not show through.
                    _surface.Canvas.Clear(RenderBackground?.ConvertToSkColor() ?? SKColor.Empty);
                    Renderable?.Render(_surface);
                }

                // The whole bitmap is marked dirty, because the renderable may have changed any
                // pixel.
                _renderTarget.AddDirtyRect(new Int32Rect(0, 0, sizeI.Width, sizeI.Height));
                _renderTarget.Unlock();

                // The image is drawn at its size in device-independent units; the bitmap's DPI,
                // set from the scaling, decides its on-screen size.
                drawingContext.DrawImage(_renderTarget, new Rect(0, 0, _renderTarget.Width, _renderTarget.Height));
                drawingContext.Close();
            }
        }

        #endregion
        #region Instance Variables

        private readonly bool _designMode;
        private WriteableBitmap _renderTarget;
        private SKSurface _surface;
        /// <summary>
        /// Compared on each render to detect resizes that need a new bitmap.
        /// </summary>
        private SKSizeI _lastSize;
        private readonly DrawingGroup _backingStore = new DrawingGroup();

        #endregion
    }
}
