/*
 * Finds, along a cut line through the construction, the clear spans between neighbouring edges
 * whose section sash type is one of the requested types. Edges are visited in the order the
 * element finder returns them. Each result runs from the inner face of the previous edge to the
 * inner face of the current one. Its depth range is shifted by that edge's glass offset, taken
 * from the elevation depth map. Results are produced lazily as the caller enumerates.
 */
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel;

namespace Telmelia.BIM.ELLELIA.Exchange.Utils
{
    /// <param name="Start">EbenenpunktX im BKS</param>
    /// <param name="End">Ende Punkt im BKS</param>
    /// <param name="MinZ">EbenenpunktY im BKS</param>
    /// <param name="MaxZ">EbenenpunktY im RBS</param>
    public readonly record struct SwingSymbolOpeningPoints(float Start, float End, float MinZ, float MaxZ, SashType Sashtype);

    /// <summary>
    /// Holds only the construction, so each BuildByCut call recomputes absolute node positions,
    /// edges and the depth map when enumeration starts.
    /// </summary>
    public sealed class SwingSymbolOpeningPointsCalculator
    {
        private readonly Construction _construction;

        public SwingSymbolOpeningPointsCalculator(Construction construction)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        }

        /// <summary>
        /// BuildByCut
        /// </summary>
        /// <param name="lineStart">the start of the cut line</param>
        /// <param name="lineEnd">the end of the cut line</param>
        /// <param name="sashTypes">sashTypes</param>
        /// <returns>IEnumerable&lt;SwingSymbolOpeningPoints&gt;</returns>
        public IEnumerable<SwingSymbolOpeningPoints> BuildByCut(Vector2 lineStart, Vector2 lineEnd, params DatabaseSashType[] sashTypes)
        {
            var fieldAbsolutes = _construction.Size.CalculateAbsolutes();
            var edges = new ConstructionElementFinder(_construction, fieldAbsolutes).GetEdgesByCut(lineStart, lineEnd);
            var depthMapFactory = new ElevationDepthMapFactory(_construction.RootGrid);
            var depthMap = depthMapFactory.CreateDepthMap();
            // Carries the right face of the previous edge from one iteration to the next; it stays
            // null until one edge has been seen, so the first edge never produces a result.
            float? lastPoint = null;
            foreach (var edge in edges)
            {
                var sectionInstance = edge.GetPayload<SectionGridPayload>().SectionInstance;
                var startWidth = GetWidths(sectionInstance.Side1);
                var endWidth = GetWidths(sectionInstance.Side2);
                // Non-matching edges still become the left boundary for the next span; when
                // sashTypes is empty, nothing is yielded.
                if (!sashTypes.Contains(sectionInstance.Side1.Sashtype))
                {
                    lastPoint = fieldAbsolutes[edge.StartNode].X + endWidth;
                    continue;
                }

                if (lastPoint is not null)
                {
                    var insertionPayload = edge.SurfaceSide1.GetPayload<InsertionGridPayload>();
                    var glassPosition = depthMap.GetDepthMapItemForEdge(edge).GlassPosition;
                    // The Z range is shifted by how far the section's glass sits from the depth
                    // map's glass position; e.g. GlassZ 30 and position 20 give 10, so MinZ 0
                    // becomes -10.
                    var glassTranslation = sectionInstance.Side1.GlassZ - glassPosition;
                    var localStart = fieldAbsolutes[edge.StartNode].X - startWidth;
                    // Example: previous edge at X 1000 with end width 40 and this edge at X 2000
                    // with start width 35 give Start 1040 and End 1965. The yielded sash type
                    // comes from the insertion payload, not the section type used for filtering.
                    yield return new SwingSymbolOpeningPoints(lastPoint.Value, localStart, sectionInstance.Side1.MinZ - glassTranslation, sectionInstance.Side1.MaxZ - glassTranslation, insertionPayload.SashType);
                }

                lastPoint = fieldAbsolutes[edge.StartNode].X + endWidth;
            }
        }

        /// <summary>
        /// Uses the narrower of the inside and outside widths, so the span reaches the nearest face
        /// on either side.
        /// </summary>
        private static float GetWidths(SectionSide sectionSide)
        {
            var inWidths = GetWidths(sectionSide[SectionPerspective.Inside]);
            var exWidths = GetWidths(sectionSide[SectionPerspective.Outside]);
            return Math.Min(inWidths, exWidths);
        }

        /// <summary>
        /// One side's width is the sum of its zero offset, base, insertion and distance widths.
        /// </summary>
        private static float GetWidths(SectionSideWidths sectionSideWidths) => sectionSideWidths.ZeroOffset + sectionSideWidths.BaseWidth + sectionSideWidths.InsertionWidth + sectionSideWidths.DistWidth;
    }
}
