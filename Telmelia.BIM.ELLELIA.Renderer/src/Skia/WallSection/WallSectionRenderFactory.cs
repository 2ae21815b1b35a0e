/*
 * Lays out the four parts of a WallSectionPartFactory around a central frame and gathers their
 * render elements. CreateRenderElements takes each part's rectangle and origin from the size
 * calculator. It aligns left with right and top with bottom by shifting the part with the smaller
 * origin, then places the sides in columns with top above and bottom below before the factory
 * builds each part. Debug mode adds markers and outlines.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.Renderer.Factory;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection
{
    public sealed class WallSectionRenderFactory : IRenderFactory<WallSectionPartFactory>
    {
        /// <summary>
        /// When false, CreateRenderElements returns right after the four parts and builds no debug
        /// elements.
        /// </summary>
        private readonly bool _debugElements;

        public WallSectionRenderFactory(bool debugElements)
        {
            _debugElements = debugElements;
        }

        public bool SupportsRenderData(WallSectionPartFactory renderData)
        {
            return renderData != null;
        }

        /// <summary>
        /// The perspective argument is ignored, so the layout depends only on the size calculator.
        /// </summary>
        public IEnumerable<RenderElement> CreateRenderElements(WallSectionPartFactory renderData, SectionPerspective _)
        {
            if(renderData == null)
            {
                throw new ArgumentNullException(nameof(renderData));
            }

            var leftRect = renderData.SizeCalculator.CalculateLeftSize(out var leftPos);
            var topRect = renderData.SizeCalculator.CalculateTopSize(out var topPos);
            var rightRect = renderData.SizeCalculator.CalculateRightSize(out var rightPos);
            var bottomRect = renderData.SizeCalculator.CalculateBottomSize(out var bottomPos);

            // These origins are added to every render location below.
            var verticalOrigin = System.Math.Min(leftPos.Y, rightPos.Y);
            var horizontalOrigin = System.Math.Max(topPos.X, bottomPos.X);

            float totalHeight;

            // Example: leftPos.Y = 10 and rightPos.Y = 4 give an offset of -6. The right rectangle
            // then moves 6 down, and the height becomes max(leftHeight - 6, rightHeight). Equal
            // origins take the else branch with a zero offset.
            if (leftPos.Y > rightPos.Y)
            {
                var offset = new Vector2(0, rightPos.Y - leftPos.Y);
                rightRect = new Rectangle2(rightRect.P0 + offset, rightRect.P1 + offset);

                totalHeight = System.Math.Max(leftRect.Height + offset.Y, rightRect.Height);
            }
            else
            {
                var offset = new Vector2(0, leftPos.Y - rightPos.Y);
                leftRect = new Rectangle2(leftRect.P0 + offset, leftRect.P1 + offset);

                totalHeight = System.Math.Max(leftRect.Height, rightRect.Height + offset.Y);
            }

            float totalWidth;

            // Same along X, except the shift is to the right. For example, topPos.X = 5 and
            // bottomPos.X = 2 move the bottom rectangle by 3, giving a width of max(topWidth,
            // bottomWidth + 3).
            if (topPos.X > bottomPos.X)
            {
                var offset = new Vector2(topPos.X - bottomPos.X, 0);
                bottomRect = new Rectangle2(bottomRect.P0 + offset, bottomRect.P1 + offset);

                totalWidth = System.Math.Max(topRect.Width, bottomRect.Width + offset.X);
            }
            else
            {
                var offset = new Vector2(bottomPos.X - topPos.X, 0);
                topRect = new Rectangle2(topRect.P0 + offset, topRect.P1 + offset);

                totalWidth = System.Math.Max(topRect.Width + offset.X, bottomRect.Width);
            }

            // The top part sits at Y = 0, the sides at -topRect.Height and the bottom at
            // -topRect.Height - totalHeight. Along X the layout runs left column, then a middle of
            // totalWidth, then the right column. The left part is also shifted by -leftRect.P0.X
            // so that its rectangle starts at X = 0.
            var leftOffset = new Vector2(-leftRect.P0.X, -topRect.Height);

            var leftRenderLocation = leftOffset + new Vector2(leftPos.X, verticalOrigin);
            var rightRenderLocation = new Vector2(leftRect.Width + totalWidth, -topRect.Height) + new Vector2(rightPos.X, verticalOrigin);
            var topRenderLocation = new Vector2(leftRect.Width, 0) + new Vector2(horizontalOrigin, topPos.Y);
            var bottomRenderLocation = new Vector2(leftRect.Width, -topRect.Height - totalHeight) + new Vector2(horizontalOrigin, bottomPos.Y);

            var renderElements = new List<RenderElement>();
            renderElements.AddRange(renderData.CreateLeft(leftRenderLocation));
            renderElements.AddRange(renderData.CreateTop(topRenderLocation));
            renderElements.AddRange(renderData.CreateRight(rightRenderLocation));
            renderElements.AddRange(renderData.CreateBottom(bottomRenderLocation));

            if (!_debugElements)
            {
                return renderElements;
            }

            // Debug outlines reuse the base offsets of the render locations without the origins,
            // and the left outline omits the -leftRect.P0.X shift.
            var offsetLeft = new Vector2(0, -topRect.Height);
            var dbgRectLeft = OffsetRectangle(leftRect, offsetLeft);

            renderElements.AddRange(CreateDebugRenderElements(dbgRectLeft, leftRenderLocation, "LeftOrigin"));


            var offsetTop = new Vector2(leftRect.Width, 0);
            var dbgRectTop = OffsetRectangle(topRect, offsetTop);

            renderElements.AddRange(CreateDebugRenderElements(dbgRectTop, topRenderLocation, "TopOrigin"));


            var offsetRight = new Vector2(leftRect.Width + totalWidth, -topRect.Height);
            var dbgRectRight = OffsetRectangle(rightRect, offsetRight);

            renderElements.AddRange(CreateDebugRenderElements(dbgRectRight, rightRenderLocation, "RightOrigin"));


            var offsetBottom = new Vector2(leftRect.Width, -topRect.Height - totalHeight);
            var dbgRectBottom = OffsetRectangle(bottomRect, offsetBottom);

            renderElements.AddRange(CreateDebugRenderElements(dbgRectBottom, bottomRenderLocation, "BottomOrigin"));

            return renderElements;
        }

        /// <summary>
        /// Adds an orange marker at each corner, a blue labelled marker at the origin and a green
        /// polygon through the corners, all on the debug depth span. As an iterator, it creates
        /// these only when AddRange enumerates it.
        /// </summary>
        private static IEnumerable<RenderElement> CreateDebugRenderElements(Vector2[] rectangle, Vector2 originLocation, string originText)
        {
            foreach (var item in rectangle)
            {
                yield return new LocationMarkerRenderElement(DepthSpan.DebugDepthSpan, item, 4, Color.Orange, string.Empty);
            }
            yield return new LocationMarkerRenderElement(DepthSpan.DebugDepthSpan, originLocation, 4, Color.Blue, originText);


            var block = SectionGeometryUtilities.CreatePolygon(Color.Green, rectangle);

            yield return new BlockRenderElement(block, DepthSpan.DebugDepthSpan, 1.0f, false);
        }

        /// <summary>
        /// Corners are listed in order around the rectangle so the polygon built from them does not
        /// cross itself.
        /// </summary>
        private static Vector2[] OffsetRectangle(Rectangle2 rectangle, Vector2 offset)
        {
            return new Vector2[]
            {
                rectangle.P0 + offset,
                new Vector2(rectangle.P0.X, rectangle.P1.Y) + offset,
                rectangle.P1 + offset,
                new Vector2(rectangle.P1.X, rectangle.P0.Y) + offset,
            };
        }
    }
}
