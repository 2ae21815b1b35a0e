/*
 * The abstract base for drawn segments, holding an immutable start point and end point.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.DrawingEntities;

/// <summary>
/// Start and end points are set once in the constructor and never change afterwards.
/// </summary>
public abstract class DrawingEntity
{
    protected DrawingEntity(Location startPoint, Location endPoint)
    {
        StartPoint = startPoint;
        EndPoint = endPoint;
    }

    public Location StartPoint { get; }

    public Location EndPoint { get; }
}
