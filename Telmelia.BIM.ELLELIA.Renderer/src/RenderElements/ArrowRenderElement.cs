/*
 * Holds a non-empty list of arrows and draws each one on an IRenderCanvas: first the filled head,
 * then the head outline, then the shaft line, all in the arrow's colour and stroke width. The
 * bounding box covers every shaft and head point of every arrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.Models;
using Telmelia.BIM.ELLELIA.Renderer.Rendering;
using Telmelia.BIM.ELLELIA.Renderer.Skia;

namespace Telmelia.BIM.ELLELIA.Renderer.RenderElements
{
    /// <summary>
    /// Represents arrows as rendering information.
    /// </summary>
    public sealed class ArrowRenderElement : RenderElement
    {
        /// <summary>
        /// Provides information about what to draw as arrow.
        /// </summary>
        public IReadOnlyList<ArrowElement> ArrowPolyList { get; }

        /// <inheritdoc />
        public ArrowRenderElement(DepthSpan depthSpan, IReadOnlyList<ArrowElement> arrows) : base(depthSpan, false, false)
        {
            ArrowPolyList = arrows ?? throw new ArgumentNullException(nameof(arrows));

            // The list is stored before this check, but the exception stops construction, so no
            // instance ever holds an empty list.
            if (arrows.Any() == false)
                throw new ArgumentException("Value cannot be an empty collection.", nameof(arrows));
        }

        /// <inheritdoc />
        public override void Draw(IRenderCanvas canvas)
        {
            if (canvas == null)
                throw new ArgumentNullException(nameof(canvas));

            DrawArrow(canvas);
        }

        private void DrawArrow(IRenderCanvas canvas)
        {
            foreach (var arrowElement in ArrowPolyList)
            {
                // The head is filled first so its outline, drawn next in the same colour, stays on
                // top. The shaft is drawn last, with the final DrawLines flag set differently from
                // the head.
                canvas.DrawColoredPolygon(arrowElement.Color, arrowElement.ArrowPoly);
                canvas.DrawLines(arrowElement.ArrowPoly, arrowElement.Color, arrowElement.StrokeWidth, true);
                canvas.DrawLines(arrowElement.ArrowLine, arrowElement.Color, arrowElement.StrokeWidth, false);
            }
        }

        #region Overrides of RenderElement

        /// <inheritdoc />
        protected override Rectangle2 GenerateBoundingBox()
        {
            // The constructor guarantees at least one arrow, so the points come from every arrow's
            // shaft and head together.
            var points = new List<Vector2>();

            foreach (var arrow in ArrowPolyList)
            {
                points.AddRange(arrow.ArrowLine);
                points.AddRange(arrow.ArrowPoly);
            }

            return Rectangle2.Create(points);
        }

        #endregion
    }
}
