/*
 * Builds an ElevationDepthMap from the grid's edges by giving each grid cell a glass position and
 * the surface it belongs to. CreateDepthMap first scans every Edge to size the cell array and fill
 * an EdgeLookup. It then walks the bottom row left to right, carrying an offset across vertical
 * edges, and climbs each column across horizontal edges. FlattenDepthMap reduces the cells to one
 * entry per surface. The bottom row must be filled before the column pass, because every higher
 * cell is derived from the cell below it.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.DataModel;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.ElevationModel
{
    /// <summary>
    /// Factory class for creating an instance of <see cref="ElevationDepthMap"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Document later")]
    public sealed class ElevationDepthMapFactory
    {
        private readonly IReadableGrid _grid;

        public ElevationDepthMapFactory(IReadableGrid grid)
        {
            _grid = grid ?? throw new ArgumentNullException(nameof(grid));
        }

        /// <summary>
        /// Creates an instance of <see cref="ElevationDepthMap"/>.
        /// </summary>
        /// <returns>The created <see cref="ElevationDepthMap"/>.</returns>
        public ElevationDepthMap CreateDepthMap()
        {
            // Determine the dimensions of the elevation drawing and fill EdgeLookup at the same time
            int height = 0;
            int width = 0;
            EdgeLookup edgeLookup = new EdgeLookup();
            // Height and width end as the largest Y and X of any edge endpoint. With no edges both
            // stay 0, the loops never run and an empty map is returned.
            foreach (Edge edge in _grid.Elements.OfType<Edge>())
            {
                height = Math.Max(Math.Max(height, edge.StartNode.Y), Math.Max(height, edge.EndNode.Y));
                width = Math.Max(Math.Max(width, edge.StartNode.X), Math.Max(width, edge.EndNode.X));
                edgeLookup.Add(edge);
            }

            // Create a two-dimensional array to hold the depth values
            ElevationDepthMapItem?[,] depthMap = new ElevationDepthMapItem?[height, width];

            // Create bottom row by going from left to right
            float bottomOffset = 0;
            Edge edgeA;
            Edge edgeB;
            for (int x = 0; x < width; x++)
            {
                // Looks up the vertical edge from (x,0) to (x,1). A column without one reuses the
                // item of the column to its left.
                if (!edgeLookup.TryGetValue(new Point(x, 0), new Point(x, 1), out edgeA))
                {
                    depthMap[0, x] = depthMap[0, x - 1];
                    continue;
                }

                SectionGridPayload payload = edgeA.GetPayload<SectionGridPayload>();
                SectionInstance sectionInstance = payload.SectionInstance;
                // The running offset swaps the previous glass depth for this edge's. For example,
                // Side2.GlassZ 10 on the first edge gives 10, then Side1 10 and Side2 15 on the
                // next give 10 - 10 + 15 = 15; the first column only adds Side2.
                if (x > 0)
                {
                    bottomOffset -= sectionInstance.Side1.GlassZ;
                }

                bottomOffset += sectionInstance.Side2.GlassZ;
                ElevationDepthMapItem depthMapItem = new ElevationDepthMapItem(edgeA.SurfaceSide2, bottomOffset);
                depthMap[0, x] = depthMapItem;
            }

            // If there is only one row left return. Otherwise, walk the remaining rows column by column.
            if (height <= 1)
            {
                return FlattenDepthMap(depthMap);
            }

            // Columns are filled bottom-up so each cell can read the cell below it, which the
            // bottom-row pass has already set for y = 1.
            for (int x = 0; x < width; x++)
            {
                for (int y = 1; y < height; y++)
                {
                    // A horizontal edge from (x,y) to (x+1,y) shifts the depth taken from below
                    // and ties the cell to SurfaceSide1. For example, 15 below with Side2 5 and
                    // Side1 8 gives 15 - 5 + 8 = 18. Without such an edge the cell copies the one
                    // below.
                    if (!edgeLookup.TryGetValue(new Point(x, y), new Point(x + 1, y), out edgeB))
                    {
                        depthMap[y, x] = depthMap[y - 1, x];
                        continue;
                    }

                    ElevationDepthMapItem elevationDepthMapItem = depthMap[y - 1, x]!;
                    SectionInstance sectionInstance = edgeB.GetPayload<SectionGridPayload>().SectionInstance;
                    float newGlassPosition = elevationDepthMapItem.GlassPosition - sectionInstance.Side2.GlassZ + sectionInstance.Side1.GlassZ;
                    ElevationDepthMapItem mapItem = new ElevationDepthMapItem(edgeB.SurfaceSide1, newGlassPosition);
                    depthMap[y, x] = mapItem;
                }
            }

            return FlattenDepthMap(depthMap);
        }

        private static ElevationDepthMap FlattenDepthMap(ElevationDepthMapItem?[,] absoluteDepthMap)
        {
            var dictionary = new Dictionary<IUniqueIdentifiable, ElevationDepthMapItem>(new UniqueIdentifiableComparer());
            // Cells are read row by row from the bottom, left to right. When several cells share
            // an insertion under UniqueIdentifiableComparer, the last one read wins.
            foreach (ElevationDepthMapItem depthMapItem in absoluteDepthMap)
            {
                dictionary[depthMapItem.Insertion] = depthMapItem;
            }

            return new ElevationDepthMap(dictionary);
        }
    }
}
