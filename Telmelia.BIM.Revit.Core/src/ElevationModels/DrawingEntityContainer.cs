/*
 * A list of DrawingEntity items carrying a bounding box. The four extents are plain settable
 * values and are not recalculated when entities are added or removed.
 */
using Telmelia.BIM.Revit.Core.ElevationModels.DrawingEntities;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class DrawingEntityContainer : List<DrawingEntity>
    {
        public double MinX { get; set; }
        public double MinY { get; set; }
        public double MaxX { get; set; }
        public double MaxY { get; set; }
    }
}
