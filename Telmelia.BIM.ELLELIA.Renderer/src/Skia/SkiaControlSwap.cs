using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia
{
    /// <summary>
    /// Draw the canvas.
    /// </summary>
    public sealed class SkiaControlSwap : ContentControl, ISkiaControl
    {
        #region Constructors

        /// <inheritdoc />
        public SkiaControlSwap() : this(false) { }

        /// <summary>
        /// Create a new instance of this <see cref="SkiaControlSwap"/> and specify if it should use gpu rendering.
        /// </summary>
        public SkiaControlSwap(bool useGpuRendering)
        {
            // A child control exists from construction onward, so _skiaControl is never null when
            // RenderCanvas or TransferValues runs.
            SetCurrentValue(UseGpuRenderingProperty, useGpuRendering);
            if (_skiaControl == null)
                SetSkiaControl(useGpuRendering);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Identifies the <see cref="UseGpuRendering"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty UseGpuRenderingProperty = DependencyProperty.Register(nameof(UseGpuRendering), typeof(bool), typeof(SkiaControlSwap), new FrameworkPropertyMetadata(default(bool), UseGpuRenderingChanged));

        /// <summary>
        /// Identifies the <see cref="RenderBackground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RenderBackgroundProperty = DependencyProperty.Register(nameof(RenderBackground), typeof(Color?), typeof(SkiaControlSwap), new FrameworkPropertyMetadata(default(Color?), TransferValues));

        /// <summary>
        /// Identifies the <see cref="PixelScaling"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PixelScalingProperty = DependencyProperty.Register(nameof(PixelScaling), typeof(bool), typeof(SkiaControlSwap), new FrameworkPropertyMetadata(default(bool), TransferValues));

        /// <summary>
        /// Identifies the <see cref="Renderable"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RenderableProperty = DependencyProperty.Register(nameof(Renderable), typeof(ISkiaRenderable), typeof(SkiaControlSwap), new FrameworkPropertyMetadata(default(ISkiaRenderable), TransferValues));

        /// <summary>
        /// Gets or sets if this <see cref="SkiaControlSwap"/> should use use gpu rendering or cpu rendering.
        /// </summary>
        public bool UseGpuRendering
        {
            get => (bool) GetValue(UseGpuRenderingProperty);
            set => SetValue(UseGpuRenderingProperty, value);
        }

        private static void UseGpuRenderingChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.OldValue == eventArgs.NewValue)
                return;

            // Switching creates a new child each time and replaces Content; the previous child is
            // released through its parent change.
            if (dependencyObject is SkiaControlSwap skiaControlSwap)
                skiaControlSwap.SetSkiaControl((bool) eventArgs.NewValue);
        }

        /// <summary>
        /// If provided, canvas will be filled with color before drawing <see cref="ISkiaControl.Renderable"/>.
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

        #region Private Methods

        private void SetSkiaControl(bool useGpuRendering)
        {
            if (useGpuRendering)
            {
                SetSkiaControl<SkiaControlGpu>();
                return;
            }

            SetSkiaControl<SkiaControlCpu>();
        }

        private void SetSkiaControl<T>() where T: FrameworkElement, ISkiaControl, new()
        {
            // A fresh child starts with default property values, so the swap's current values are
            // copied in before the child becomes the content.
            var skiaControl = new T
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };

            // Values are copied while the child has no parent; the render this triggers returns
            // early because Parent is null.
            TransferValues(skiaControl);
            _skiaControl = skiaControl;
            Content = skiaControl;
        }

        private static void TransferValues(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            // Each changed property causes all three values to be copied again, which keeps the
            // child fully in step with this control.
            if (eventArgs.OldValue == eventArgs.NewValue)
                return;

            if (dependencyObject is SkiaControlSwap skiaControlSwap)
                skiaControlSwap.TransferValues();
        }

        private void TransferValues() => TransferValues(_skiaControl);

        private void TransferValues(ISkiaControl skiaControl)
        {
            // Assignments to the child go through its own change callbacks, and every changed
            // value causes a render of the child.
            skiaControl.RenderBackground = RenderBackground;
            skiaControl.PixelScaling = PixelScaling;
            skiaControl.Renderable = Renderable;
        }

        #endregion

        /// <summary>
        /// Render the control.
        /// </summary>
        public void RenderCanvas()
        {
            // Rendering is forwarded to whichever child is active, CPU or GPU.
            _skiaControl.RenderCanvas();
        }

        #region Instance Variables

        private ISkiaControl _skiaControl;

        #endregion
    }
}
