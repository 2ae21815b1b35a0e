/*
 * Holds the groups and materials read by ObjLoader and measures the combined size of all group
 * vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.IFC.ObjLoader
{
    public sealed class Scene
    {
        public IReadOnlyList<Group> Groups { get; }
        public IReadOnlyList<Material> Materials { get; }

        public Scene(IReadOnlyList<Group> groups, IReadOnlyList<Material> materials)
        {
            Groups = groups ?? throw new ArgumentNullException(nameof(groups));
            Materials = materials ?? throw new ArgumentNullException(nameof(materials));
        }

        /// <summary>
        /// Returns a size, not corner points: the component-wise max minus the min over every
        /// vertex of every group. Vertices spanning (0,0,0) to (2,3,1) give (2,3,1). With no
        /// vertices at all, Aggregate throws InvalidOperationException.
        /// </summary>
        public Vector3 CalculateBoundingBox()
        {
            Vector3 minExtents = Groups.SelectMany(group => group.Vertices)
                .Aggregate(Vector3.Min);
            Vector3 maxExtents = Groups.SelectMany(group => group.Vertices)
                .Aggregate(Vector3.Max);

            return maxExtents - minExtents;
        }
    }
}
