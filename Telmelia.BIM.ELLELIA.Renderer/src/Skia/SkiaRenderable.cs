using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Windows;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia {
    /// <summary>
    /// Skia renderable
    /// </summary>
    public sealed class SkiaRenderable : ISkiaRenderable {
        private readonly RenderElementContainer _renderElementContainer = new();

        /// <summary>
        /// Inits new instance of <see cref="SkiaRenderable"/> class
        /// </summary>
        /// <param name="border">Boarder around model</param>
        public SkiaRenderable(float border) {
            Border = border;
            Control = new SkiaControl {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Renderable = this
            };
        }

        /// <summary>
        /// Gets border (in drawing units) 
        /// </summary>
        public float Border { get; }

        /// <summary>
        /// Gets the internal <see cref="SkiaControl"/>
        /// </summary>
        public SkiaControl Control { get; }

        /// <summary>
        /// Gets or sets scale applied to the drawing
        /// </summary>
        public float Scale { get; set; } = 1f;

        /// <summary>
        /// Gets or sets offset of the drawing
        /// </summary>
        public Vector2 Offset { get; set; }

        /// <inheritdoc/>
        /// <exception cref="ArgumentNullException">If surface is null</exception>
        void ISkiaRenderable.Render(SKSurface surface) {
            if (surface == null) {
                throw new ArgumentNullException(nameof(surface));
            }

            // With no elements there is nothing to draw and no bounding box to use.
            if (_renderElementContainer.Elements.Count == 0) {
                return;
            }

            // Y is flipped here, so Offset.Y is measured up from the bottom edge of the canvas.
            RenderCoordinateSystem renderCoordinateSystem = new(Scale, Offset.X, surface.Canvas.LocalClipBounds.Height - Offset.Y);
            SkiaRenderCanvas canvas = new(surface, renderCoordinateSystem, new Dictionary<Guid, SKShader>());

            _renderElementContainer.Draw(canvas, SectionPerspective.Plan);
        }

        /// <summary>
        /// Sets the external <see cref="RenderElement"/>
        /// </summary>
        /// <param name="elements">Elements for rendering</param>
        /// <exception cref="ArgumentNullException">Null element of the read only list of <see cref="RenderElement"/></exception>
        public void SetRenderElements(IReadOnlyList<RenderElement> elements) {
            if (elements == null) {
                throw new ArgumentNullException(nameof(elements));
            }

            _renderElementContainer.Elements.Clear();
            // The old set is replaced, and duplicates collapse into one element.
            _renderElementContainer.Elements.UnionWith(elements);
        }

        /// <summary>
        /// Calculates a scale factor to display the full model
        /// </summary>
        public float CalculateScale() {
            Rectangle2 boundingBox = _renderElementContainer.BoundingBox();

            // The border is taken off both sides. For a 500×300 view, a border of 10 and a 100×40
            // box, the scales are 4.8 and 7, so the smaller one, 4.8, is used. A zero-sized box
            // divides by zero.
            double scaleX = (Control.ActualWidth - Border - Border) / boundingBox.Width;
            double scaleY = (Control.ActualHeight - Border - Border) / boundingBox.Height;

            return (float)Math.Min(scaleX, scaleY);
        }

        /// <summary>
        /// Centers drawing based upon current size
        /// </summary>
        public void CenterDrawing() {
            if (_renderElementContainer.Elements.Count == 0) {
                return;
            }

            Rectangle2 boundingBox = _renderElementContainer.BoundingBox();
            // A flat or empty box would make the scale infinite, so nothing is changed.
            if (Math.Abs(boundingBox.Height) < 1e-7 || Math.Abs(boundingBox.Width) < 1e-7) {
                return;
            }

            if (TryCalculateOffsetSize(boundingBox, out Vector2 offsetSize) == false) {
                return;
            }

            Scale = CalculateScale();

            Vector2 p0 = new Vector2(boundingBox.P0.X, boundingBox.P0.Y);
            // In that example, y = (300 − 40·4.8)/2 = 54, and with P0 at (0,0) the offset is (10,
            // 64). This is the border plus the centring gap.
            Offset = offsetSize - (p0 * Scale - new Vector2(Border));
        }

        /// <summary>
        /// Centers drawing at a specific scale.
        /// </summary>
        /// <param name="scale">Scale applied to drawing</param>
        public void CenterDrawingByScale(float scale) {
            if (_renderElementContainer.Elements.Count == 0) {
                return;
            }

            if (Control.ActualWidth == 0 || Control.ActualHeight == 0) {
                return;
            }

            Rectangle2 boundingBox = _renderElementContainer.BoundingBox();
            if (Math.Abs(boundingBox.Height) < 1e-7 || Math.Abs(boundingBox.Width) < 1e-7) {
                return;
            }

            Scale = scale;

            // The box is centred in the full view at the given scale. The border is not used here.
            float x = (float)(Control.ActualWidth - boundingBox.Width * scale) / 2;
            float y = (float)(Control.ActualHeight - boundingBox.Height * scale) / 2;

            Vector2 offsetSize = new Vector2(x, y);
            Vector2 p0 = new Vector2(boundingBox.P0.X, boundingBox.P0.Y);
            Offset = offsetSize - p0 * Scale;
        }

        /// <summary>
        /// Zooms in or out
        /// </summary>
        /// <param name="scaleMultplyFactor">The scale factor in or out</param>
        /// <param name="relativePosition">The mouse position</param>
        /// <param name="zoomIn">True to zoom in, false otherwise</param>
        public void Zoom(float scaleMultplyFactor, Vector2 relativePosition, bool zoomIn) {
            // The mouse Y is measured from the top, so it is flipped to match the bottom-up
            // drawing coordinates.
            Vector2 mousePosition = new Vector2(relativePosition.X, (float)Control.ActualHeight - relativePosition.Y);

            // This is the model point under the mouse. Keeping it fixed after the scale change
            // makes the zoom centre on the pointer. For example, with the mouse at (100,100), a
            // zero offset, scale 1 and a factor of 2, the new offset is (−100,−100).
            Vector2 preTranslation = (mousePosition - Offset) / Scale;
            if (zoomIn) {
                Scale *= scaleMultplyFactor;
            }
            else {
                Scale /= scaleMultplyFactor;
            }

            Offset = mousePosition - preTranslation * Scale;
        }

        /// <summary>
        /// Aligns drawing to the left most extent of the window frame while vertically centering
        /// </summary>
        public void AlignDrawingLeft() {
            if (_renderElementContainer.Elements.Count == 0) {
                return;
            }

            Rectangle2 boundingBox = _renderElementContainer.BoundingBox();
            if (Math.Abs(boundingBox.Height) < 1e-7f || Math.Abs(boundingBox.Width) < 1e-7f) {
                return;
            }

            if (TryCalculateOffsetSize(boundingBox, out Vector2 offsetSize) == false) {
                return;
            }

            Scale = CalculateScale();

            Vector2 p0 = new Vector2(boundingBox.P0.X, boundingBox.P0.Y);
            // X keeps only the border, which pins the box to the left edge. Y keeps the vertical
            // centring gap.
            Offset = new Vector2(0, offsetSize.Y) - (p0 * Scale - new Vector2(Border));
        }

        private bool TryCalculateOffsetSize(Rectangle2 boundingBox, out Vector2 offsetSize) {
            offsetSize = Vector2.Zero;
            if (Math.Abs(boundingBox.Height) < 1e-7f || Math.Abs(boundingBox.Width) < 1e-7f) {
                return false;
            }

            double scaleX = (Control.ActualWidth - Border - Border) / boundingBox.Width;
            double scaleY = (Control.ActualHeight - Border - Border) / boundingBox.Height;

            float x = 0;
            float y = 0;
            // Only the axis with spare room gets a centring gap; the other one fills the view
            // inside the border. When both scales are equal, both gaps stay zero.
            if (scaleX > scaleY) {
                x = (float)(Control.ActualWidth - boundingBox.Width * scaleY) / 2;
            }
            else if (scaleY > scaleX) {
                y = (float)(Control.ActualHeight - boundingBox.Height * scaleX) / 2;
            }

            offsetSize = new Vector2(x, y);
            return true;
        }
    }
}
