/*
 * Renders Skia content through OpenGL on a GLWpfControl. Skia draws with a GL GRContext into a
 * backend render target that wraps the currently bound framebuffer. The control's Render event
 * calls RenderCanvas, and changes to the dependency properties also call it. The context, render
 * target and surface are created lazily and cached. The target and surface are rebuilt on a size
 * change or when the target is invalid, and all three are disposed when the visual parent changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using OpenTK.Graphics.ES30;
using OpenTK.Wpf;
using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia
{
    /// <summary>
    /// Draw the canvas.
    /// </summary>
    public sealed class SkiaControlGpu : GLWpfControl, ISkiaControl
    {
        #region Constructors

        /// <inheritdoc />
        public SkiaControlGpu()
        {
            _designMode = DesignerProperties.GetIsInDesignMode(this);
            // The handler is attached before Start, so rendering begins as soon as the control
            // starts.
            Render += RenderCanvas;

            var settings = new GLWpfControlSettings
            {
                MajorVersion = 3,
                MinorVersion = 2
            };

            // Starts the control with an OpenGL 3.2 context.
            Start(settings);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Identifies the <see cref="RenderBackground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RenderBackgroundProperty = DependencyProperty.Register(nameof(RenderBackground), typeof(Color?), typeof(SkiaControlGpu), new FrameworkPropertyMetadata(default(Color?), SkiaControlHelper.RerenderCanvas));

        /// <summary>
        /// Identifies the <see cref="PixelScaling"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PixelScalingProperty = DependencyProperty.Register(nameof(PixelScaling), typeof(bool), typeof(SkiaControlGpu), new FrameworkPropertyMetadata(default(bool), SkiaControlHelper.RerenderCanvas));

        /// <summary>
        /// Identifies the <see cref="Renderable"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RenderableProperty = DependencyProperty.Register(nameof(Renderable), typeof(ISkiaRenderable), typeof(SkiaControlGpu), new FrameworkPropertyMetadata(default(ISkiaRenderable), SkiaControlHelper.RerenderCanvas));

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
            // The surface is disposed first and the context last, because the surface uses the
            // render target and the target belongs to the context.
            _surface?.Dispose();
            _surface = null;

            _renderTarget?.Dispose();
            _renderTarget = null;

            _grContext?.Dispose();
            _grContext = null;

            base.OnVisualParentChanged(oldParent);
        }

        #endregion

        /// <summary>
        /// Matches the Render event's signature and ignores the elapsed time.
        /// </summary>
        private void RenderCanvas(TimeSpan elapsed)
        {
            RenderCanvas();
        }

        /// <summary>
        /// Render the control.
        /// </summary>
        public void RenderCanvas()
        {
            if (_designMode || Visibility != Visibility.Visible || Parent == null)
                return;

            // The DPI values are discarded, but PixelScaling still decides whether the size is in
            // pixels or in layout units.
            if (!this.TryCreateSizeI(out SKSizeI sizeI, out double _, out double _))
                return;

            // Created on the first render that passes the checks above, from the GL interface of
            // the current context, and reused until the visual parent changes.
            if (_grContext == null)
            {
                GRGlInterface gl = GRGlInterface.Create();
                _grContext = GRContext.CreateGl(gl);
            }

            if (_lastSize != sizeI || _renderTarget == null || !_renderTarget.IsValid)
            {
                _lastSize = sizeI;
                // Reads the bound framebuffer, its stencil bits and its sample count to describe
                // the render target that Skia draws into.
                GL.GetInteger(GetPName.FramebufferBinding, out int buffer);
                GL.GetInteger(GetPName.StencilBits, out int stencil);
                GL.GetInteger(GetPName.Samples, out int samples);

                int maxSamples = _grContext.GetMaxSurfaceSampleCount(ColorType);

                // Clamps to what Skia supports for RGBA8888. Example: GL reports 8 samples and
                // Skia allows 4, so 4 are used.
                if (samples > maxSamples)
                    samples = maxSamples;

                // The surface wraps the old render target, so it is dropped before that target is
                // disposed and replaced.
                _surface?.Dispose();
                _surface = null;

                var glInfo = new GRGlFramebufferInfo((uint) buffer, ColorType.ToGlSizedFormat());
                _renderTarget?.Dispose();
                _renderTarget = new GRBackendRenderTarget(sizeI.Width, sizeI.Height, samples, stencil, glInfo);
            }

            // A bottom-left origin matches OpenGL's framebuffer convention, so Skia's top-down
            // drawing appears upright.
            if (_surface == null)
                _surface = SKSurface.Create(_grContext, _renderTarget, SurfaceOrigin, ColorType);

            using (new SKAutoCanvasRestore(_surface.Canvas, true))
            {
                // SKAutoCanvasRestore above resets any canvas state the renderable changes, and
                // clearing to SKColor.Empty gives a transparent frame when no background is set.
                _surface.Canvas.Clear(RenderBackground?.ConvertToSkColor() ?? SKColor.Empty);
                Renderable?.Render(_surface);
            }

            // Flushes the queued Skia work to OpenGL so the frame is complete before the control
            // presents it.
            _surface.Canvas.Flush();
        }

        #region Instance Variables

        /// <summary>
        /// The <see cref="SKColorType"/> of the render target and surface.
        /// </summary>
        private const SKColorType ColorType = SKColorType.Rgba8888;

        /// <summary>
        /// Specifies the origin of a <see cref="GRBackendRenderTarget"/>, <see cref="SKSurface"/> or <see cref="SKImage"/>.
        /// </summary>
        private const GRSurfaceOrigin SurfaceOrigin = GRSurfaceOrigin.BottomLeft;

        private readonly bool _designMode;

        private GRContext _grContext;
        private GRBackendRenderTarget _renderTarget;
        private SKSurface _surface;
        /// <summary>
        /// Compared on each render; a change rebuilds the render target and surface.
        /// </summary>
        private SKSizeI _lastSize;

        #endregion
    }
}
