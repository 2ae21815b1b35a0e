/*
 * Builds the four wall-section profiles drawn around an elevation grid. Collect picks the edges to
 * draw by querying the root grid at fixed node positions. It derives a depth offset for the
 * matching edges as the depth-map glass position minus the section's own glass Z. It then turns
 * each edge into a WallSectionProfile holding that section's base-profile blocks, mirrored and
 * transformed for its side. The grid, data accessor and field extents are fixed at construction
 * and only read afterwards, and a missing edge yields an empty profile.
 */
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Skia.WallSection
{
    public sealed class WallSectionProfileCollector
    {
        private readonly IDataAccessor _dataAccessor;
        private readonly IReadableGrid _rootGrid;
        private readonly FieldAbsolutes _fieldAbsolutes;

        public WallSectionProfileCollector(IDataAccessor dataAccessor, IReadableGrid rootGrid, FieldAbsolutes fieldAbsolutes)
        {
            _dataAccessor = dataAccessor ?? throw new ArgumentNullException(nameof(dataAccessor));
            _rootGrid = rootGrid ?? throw new ArgumentNullException(nameof(rootGrid));
            _fieldAbsolutes = fieldAbsolutes ?? throw new ArgumentNullException(nameof(fieldAbsolutes));
        }

        public SectionElementSynchronizedContainer Collect()
        {
            var depthMap = new ElevationDepthMapFactory(_rootGrid).CreateDepthMap();

            var horizontalEdges = GetHorizontalEdges();
            var verticalEdges = GetVerticalEdges();

            // Each offset stays 0 when its edge is absent. Example: a depth-map glass position of
            // 120 and a section GlassZ of 100 give an offset of 20.
            var rightDepthOffset = 0f;

            if (verticalEdges.Item2 != null)
            {
                var source = verticalEdges.Item2.GetPayload<SectionGridPayload>().SectionInstance.Side2.GlassZ;
                var mapItem = depthMap.GetDepthMapItemForEdge(verticalEdges.Item2);
                rightDepthOffset = mapItem.GlassPosition - source;
            }

            float topDepthOffset = 0f;
            var targetTopGlassPosition = horizontalEdges.Item1;
            if (targetTopGlassPosition != null)
            {
                // The first-row edge is measured against Side1, while the right and last-row edges
                // use Side2.
                var source = targetTopGlassPosition.GetPayload<SectionGridPayload>().SectionInstance.Side1.GlassZ;
                var mapItem = depthMap.GetDepthMapItemForEdge(targetTopGlassPosition);
                topDepthOffset = mapItem.GlassPosition - source;
            }

            float bottomDepthOffset = 0f;
            var targetBottomGlassPosition = horizontalEdges.Item2;
            if (targetBottomGlassPosition != null)
            {
                var source = targetBottomGlassPosition.GetPayload<SectionGridPayload>().SectionInstance.Side2.GlassZ;
                var mapItem = depthMap.GetDepthMapItemForEdge(targetBottomGlassPosition);
                bottomDepthOffset = mapItem.GlassPosition - source;
            }

            // The left section always gets offset 0. Left and right pass START, while top and
            // bottom pass END, which inverts the instance's mirroring for top and bottom.
            var leftSection = CreateWallSection(verticalEdges.Item1, 0f, Alignment.START, Alignment.END);
            // The top section draws from the last-row edge and the bottom from the first-row edge;
            // each takes the offset computed from the edge it draws.
            var topSection = CreateWallSection(horizontalEdges.Item2, bottomDepthOffset, Alignment.END, Alignment.START);
            var rightSection = CreateWallSection(verticalEdges.Item2, rightDepthOffset, Alignment.START, Alignment.END);
            var bottomSection = CreateWallSection(horizontalEdges.Item1, topDepthOffset, Alignment.END, Alignment.START);

            return new SectionElementSynchronizedContainer(leftSection, topSection, rightSection, bottomSection);
        }

        /// <summary>
        /// A null edge gives an empty profile. Otherwise the profile spans the section's MinZ to
        /// MaxZ and carries the given depth offset.
        /// </summary>
        private WallSectionProfile CreateWallSection(Edge? edge, float depthOffset, Alignment alignment, Alignment cutAlignment)
        {
            if (edge == null)
                return WallSectionProfile.CreateEmpty();

            var section = edge.GetPayload<SectionGridPayload>().SectionInstance;

            var baseProfileBlocks = GetTransformedBaseProfileBlockelements(alignment, cutAlignment, section);

            var sectionStart = section.Section.MinZ;
            var sectionEnd = section.Section.MaxZ;

            return new WallSectionProfile(baseProfileBlocks, sectionStart, sectionEnd, depthOffset);
        }

        private IReadOnlyList<BlockElement> GetTransformedBaseProfileBlockelements(Alignment alignment, Alignment cutAlignment, SectionInstance section)
        {
            // Because == binds tighter than ^, this is IsInstanceMirrored XOR (alignment is END).
            // A mirrored instance drawn with END ends up unflipped, and an unmirrored one with END
            // is flipped.
            var mirrored = section.IsInstanceMirrored ^ alignment == Alignment.END;

            // With Matrix3x2 row vectors, the X flip is applied before the cut transformation.
            var transform = Matrix3x2.CreateScale(mirrored ? -1 : 1, 1);
            transform *= CrossSectionBuilder.CreateTransformation(cutAlignment, SectionPerspective.LeftToRight);

            // Only blocks keyed as base profiles are kept, and their elements are flattened into
            // one list before each is cloned under the transform.
            return BlockTransformer
                .GetBlocksTransformed(_dataAccessor, section.Section.BlockRefs)
                .Where(kvp => kvp.Key.ProfileUsageType == ProfileUsageType.BASE_PROFILE)
                .SelectMany(kvp => kvp.Value.Elements)
                .Select(block => block.CloneTransformed(transform))
                .ToList();
        }

        /// <summary>
        /// Both are the edge between node rows 0 and 1: "left" at column Length.X - 1 and "right"
        /// at column 0.
        /// </summary>
        private (Edge?, Edge?) GetVerticalEdges()
        {
            var left = GetEdge(new Point(_fieldAbsolutes.Length.X - 1, 0), new Point(_fieldAbsolutes.Length.X - 1, 1));
            var right = GetEdge(new Point(0, 0), new Point(0, 1));
            return (left, right);
        }

        /// <summary>
        /// Scans row 0 from column 0 for the first edge whose profile is not NO_INTER_SECTION, then
        /// takes the edge at that same column in the last row (Length.Y - 1). Example: with columns
        /// 0 and 1 holding NO_INTER_SECTION, column 2 is used for both rows.
        /// </summary>
        private (Edge?, Edge?) GetHorizontalEdges()
        {
            Edge? edge = null;
            var horizontalStart = 0;

            for (int horizontalPosition = 0; horizontalPosition < _fieldAbsolutes.Length.X; horizontalPosition++)
            {
                var edgeCandidate = GetEdge(new Point(horizontalPosition, 0), new Point(horizontalPosition + 1, 0));
                if (edgeCandidate != null && edgeCandidate.GetPayload<SectionGridPayload>().SectionInstance.Section.Profile != WallProfile.NO_INTER_SECTION)
                {
                    horizontalStart = horizontalPosition;
                    edge = edgeCandidate;
                    break;
                }
            }

            // When no first-row edge qualifies, the first item stays null and the last-row lookup
            // uses column 0. The last-row edge is not checked against NO_INTER_SECTION.
            var lastEdge = edge == null ?
                GetEdge(new Point(0, _fieldAbsolutes.Length.Y - 1), new Point(0, _fieldAbsolutes.Length.Y - 1)) :
                GetEdge(new Point(horizontalStart, _fieldAbsolutes.Length.Y - 1), new Point(horizontalStart + 1, _fieldAbsolutes.Length.Y - 1));

            return (edge, lastEdge);
        }

        /// <summary>
        /// Returns the first Edge among the grid elements at the given nodes, or null if there is
        /// none.
        /// </summary>
        private Edge? GetEdge(params Point[] nodes)
        {
            return _rootGrid.GetElements(nodes).OfType<Edge>().FirstOrDefault();
        }
    }
}
