/*
 * Draws debug arrows for edges and surfaces, with positions looked up in the FieldAbsolutes passed
 * to the constructor. An edge yields one render element holding two arrows: one along the edge and
 * one along its normal. A surface yields nothing for fixed glazing. Otherwise it yields one
 * element per item of a shrunk surface item container, each with a direction arrow and an arrow
 * toward the centre. CreateArrow builds every arrow at the segment midpoint and mirrors it for the
 * exterior perspective.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Renderer.Models;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using Telmelia.BIM.ELLELIA.Renderer.Skia;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory
{
    /// <summary>
    /// Creates render elements that represent an arrow.
    /// </summary>
    public sealed class DebugArrowRenderFactory : IRenderFactory<Edge>, IRenderFactory<Surface>
    {
        /// <summary>
        /// Creates a new instance of this <see cref="DebugArrowRenderFactory"/>.
        /// </summary>
        /// <param name="constructionAbsolutes"> Provides position values. </param>
        public DebugArrowRenderFactory(FieldAbsolutes constructionAbsolutes)
        {
            // Every lookup in both CreateRenderElements overloads goes through this instance, so a
            // null value is rejected here rather than when elements are enumerated.
            _constructionAbsolutes = constructionAbsolutes ?? throw new ArgumentNullException(nameof(constructionAbsolutes));
        }

        #region Color

        /// <summary>
        /// Red always marks the running direction of an edge or surface item, and blue the surface
        /// normal toward the centre. The two greens mark the edge normal: dark green for a
        /// non-mirrored instance, green-yellow for a mirrored one.
        /// </summary>
        private static readonly Color ArrowColorToDirection = Color.Red;
        private static readonly Color ArrowColorToCenter = Color.Blue;
        private static readonly Color ArrowColorToSide2 = Color.DarkGreen;
        private static readonly Color ArrowColorMirrorToSide2 = Color.GreenYellow;

        #endregion

        #region IRenderFactory<Edge>

        /// <inheritdoc />
        public bool SupportsRenderData(Edge renderData)
        {
            return renderData != null;
        }
        
        /// <inheritdoc />
        public IEnumerable<RenderElement> CreateRenderElements(Edge renderData, SectionPerspective perspective)
        {
            if (renderData == null)
                throw new ArgumentNullException(nameof(renderData));

            Vector2 absoluteStart = _constructionAbsolutes[renderData.StartNode];
            Vector2 absoluteEnd = _constructionAbsolutes[renderData.EndNode];

            var absoluteStartToAbsoluteEnd = absoluteEnd - absoluteStart;

            SectionInstance section = CompatibilityPayloadExtensions.GetSection(renderData);
            // Turning (x, y) by +90° gives (-y, x), and turning it by -90° gives (y, -x). The left
            // normal is used when the instance and section mirror flags agree, otherwise the right
            // one. Example: direction (10, 0) gives (0, 10) when the flags agree and (0, -10) when
            // they differ.
            Vector2 normalToCenter = section.IsInstanceMirrored == section.Section.Mirrored 
                ? new Vector2(-absoluteStartToAbsoluteEnd.Y, absoluteStartToAbsoluteEnd.X)
                : new Vector2(absoluteStartToAbsoluteEnd.Y, -absoluteStartToAbsoluteEnd.X);

            var arrows = new List<ArrowElement>
            {
                CreateArrow(absoluteStart, absoluteEnd, absoluteStartToAbsoluteEnd, perspective, ArrowColorToDirection),
                CreateArrow(absoluteStart, absoluteEnd, normalToCenter, perspective, section.IsInstanceMirrored ? ArrowColorMirrorToSide2 : ArrowColorToSide2)
            };

            // Because the method uses yield, the null check above and all lookups run only when
            // the caller enumerates the result, not at the call.
            yield return new ArrowRenderElement(DepthSpan.DebugDepthSpan, arrows);
        }

        #endregion

        #region IRenderFactory<Surface>

        /// <inheritdoc />
        public bool SupportsRenderData(Surface renderData)
        {
            return renderData != null;
        }

        /// <inheritdoc />
        public IEnumerable<RenderElement> CreateRenderElements(Surface renderData, SectionPerspective perspective)
        {
            if (renderData == null)
                throw new ArgumentNullException(nameof(renderData));
            
            // Fixed glazing produces an empty sequence.
            if (CompatibilityPayloadExtensions.GetSashType(renderData).IsFixedGlazing())
                yield break;

            // For the current perspective, the lambda computes a value per item from the body of
            // its related section side and passes it to CloneShrinked. The value is the sum of the
            // offsets plus half the sash width. Example: ZeroOffset 0, BaseWidth 10,
            // InsertionWidth 5, DistWidth 2 and SashWidth 60 give 17 + 30 = 47.
            SurfaceItemContainer<EdgeSectionRelation> surfaceItemContainer = SurfaceItemContainerFactory.CreateFromInsertion(_constructionAbsolutes, renderData).CloneShrinked(surfaceItem =>
            {
                SectionSide relatedSectionSide = surfaceItem.Parameter.RelatedSectionSide;
                var body = relatedSectionSide[perspective];

                return body.ZeroOffset + body.BaseWidth + body.InsertionWidth + body.DistWidth + body.SashWidth / 2f;
            });

            foreach (SurfaceItem<EdgeSectionRelation> surfaceItem in surfaceItemContainer)
            {
                var arrows = new List<ArrowElement>();

                arrows.Add(CreateArrow(surfaceItem.Start.Absolute, surfaceItem.End.Absolute, surfaceItem.End.Absolute - surfaceItem.Start.Absolute, perspective, ArrowColorToDirection));
                // NormalToCenter comes from the surface item itself, not from the mirror flags
                // used for edges.
                arrows.Add(CreateArrow(surfaceItem.Start.Absolute, surfaceItem.End.Absolute, surfaceItem.NormalToCenter, perspective, ArrowColorToCenter));
                
                // Each surface item gets its own render element, so a surface yields as many
                // elements as the shrunk container has items.
                yield return new ArrowRenderElement(DepthSpan.DebugDepthSpan, arrows);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds an arrow of fixed drawing length whose position and size ignore the segment
        /// length. The shaft runs 50 units from the midpoint of start and end along the direction.
        /// The head is a triangle with its tip at 70 and its base at 50, ±10 along the
        /// perpendicular. Crossing with +Z turns the direction by -90°. Example: midpoint (0, 0)
        /// and direction (3, 4) normalize to (0.6, 0.8). This gives a shaft end of (30, 40), a tip
        /// of (42, 56) and base corners (38, 34) and (22, 46).
        /// </summary>
        private static ArrowElement CreateArrow(Vector2 start, Vector2 end, Vector2 arrowDirection, SectionPerspective perspective, Color arrowColor)
        {
            Vector2 normalizedDirection = Vector2.Normalize(arrowDirection);

            Vector2 mid = (start + end) / 2f;
            Vector3 perpendicularDirection = Vector3.Normalize(Vector3.Cross(new Vector3(normalizedDirection, 0), Vector3.UnitZ));

            Vector2 arrowLineEnd = mid + normalizedDirection * 50f;
            // Same point as the shaft end, so the shaft meets the middle of the triangle's base.
            Vector2 secondPointArrowPoint = mid + normalizedDirection * 50f;
            Vector2 thirdPointArrowPoint = mid + normalizedDirection * 70f;
            Vector2 fourthPointArrowPoint = secondPointArrowPoint + perpendicularDirection.ToVector2() * 10f;
            Vector2 fifthPointArrowPoint = secondPointArrowPoint - perpendicularDirection.ToVector2() * 10f;

            var arrowLine = new List<Vector2> { mid, arrowLineEnd };
            // The tip is repeated at the end so the point list closes the triangle.
            var arrowPoly = new List<Vector2> { thirdPointArrowPoint, fourthPointArrowPoint, fifthPointArrowPoint, thirdPointArrowPoint };

            // For the exterior perspective both point lists are mirrored along the Y axis. Each
            // arrow is drawn with a stroke width of 3.
            return new ArrowElement(
                perspective == SectionPerspective.Exterior ? GeometricalFunctions.MirrorAlongYAxis(arrowLine) : arrowLine,
                perspective == SectionPerspective.Exterior ? GeometricalFunctions.MirrorAlongYAxis(arrowPoly) : arrowPoly,
                3f,
                arrowColor);
        }

        #endregion

        #region Instance Variables

        private readonly FieldAbsolutes _constructionAbsolutes;
        
        #endregion
    }
}
