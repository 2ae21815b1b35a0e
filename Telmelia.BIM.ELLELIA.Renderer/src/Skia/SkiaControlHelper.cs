/*
 * Shared helpers for the Skia controls. One is a dependency-property callback that re-renders a
 * changed control. One reads the mouse position as a Vector2. One turns a control's layout size
 * into a pixel size and DPI, optionally scaled by the device transform. TryCreateSizeI returns
 * false until the layout size is positive and, when scaling, until the control is attached to a
 * presentation source.
 */
using System;
using System.Numerics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SkiaSharp;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia
{
    /// <summary>
    /// Helper for rendering.
    /// </summary>
    public static class SkiaControlHelper
    {
        /// <summary>
        /// Render the <see cref="SkiaControlGpu"/> or <see cref="SkiaControlCpu"/> when the properties <see cref="ISkiaControl.RenderBackground"/>, <see cref="ISkiaControl.PixelScaling"/> or <see cref="ISkiaControl.Renderable"/> are changed.
        /// </summary>
        public static void RerenderCanvas(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.OldValue == eventArgs.NewValue)
                return;

            // Callbacks from any object that is not an ISkiaControl are ignored.
            if (!(dependencyObject is ISkiaControl skiaControl))
                return;

            skiaControl.RenderCanvas();
        }

        /// <summary>
        /// Gets the mouse location in Skia.
        /// </summary>
        public static Vector2 GetMouseLocation<T>(this T skiaControl) where T : ISkiaControl
        {
            if (skiaControl == null)
                throw new ArgumentNullException(nameof(skiaControl));

            // The position is relative to the control in device-independent units and is not
            // multiplied by the device scale, even when PixelScaling is on.
            Point location = Mouse.GetPosition(skiaControl);
            return new Vector2((float) location.X, (float) location.Y);
        }

        /// <summary>
        /// Creates an <see cref="SKSizeI"/> object and a dpi from the <see cref="FrameworkElement"/>.
        /// </summary>
        public static bool TryCreateSizeI<T>(this T skiaControl, out SKSizeI sizeI, out double dpiX, out double dpiY) where T : FrameworkElement, ISkiaControl
        {
            // Rejects NaN, infinity, zero and negative values.
            bool IsPositive(double value) => !double.IsNaN(value) && !double.IsInfinity(value) && value > 0;

            if (skiaControl == null)
                throw new ArgumentNullException(nameof(skiaControl));

            sizeI = SKSizeI.Empty;
            dpiX = dpiY = double.NaN;

            // Both sizes are zero before the first layout pass, so the method returns false then.
            double width = skiaControl.ActualWidth;
            double height = skiaControl.ActualHeight;

            if (!IsPositive(width) || !IsPositive(height))
                return false;

            if (!skiaControl.PixelScaling)
            {
                // Truncates to whole pixels at 96 DPI. Example: 300.7 × 200.2 gives 300 × 200.
                sizeI = new SKSizeI((int) width, (int) height);
                dpiX = dpiY = 96;

                return true;
            }

            CompositionTarget compositionTarget = PresentationSource.FromVisual(skiaControl)?.CompositionTarget;

            // Returns false for a control that is not connected to a presentation source.
            if (compositionTarget == null)
                return false;

            Matrix matrix = compositionTarget.TransformToDevice;
            double horizontalScaling = matrix.M11;
            double verticalScaling = matrix.M22;

            // The device transform's diagonal holds the display scale. Example: at 150%, M11 =
            // 1.5, so a width of 200.5 becomes (int) 300.75 = 300 pixels and dpiX becomes 144.
            sizeI = new SKSizeI((int) (width * horizontalScaling), (int) (height * verticalScaling));
            dpiX = 96 * horizontalScaling;
            dpiY = 96 * verticalScaling;

            return true;
        }
    }
}
