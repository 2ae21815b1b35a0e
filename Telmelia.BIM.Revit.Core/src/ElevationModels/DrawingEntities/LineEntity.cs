/*
 * A straight drawing segment, defined only by its start and end points.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.DrawingEntities;

public sealed class LineEntity : DrawingEntity
{
    public LineEntity(Location startPoint, Location endPoint) : base(startPoint, endPoint) { }
}
