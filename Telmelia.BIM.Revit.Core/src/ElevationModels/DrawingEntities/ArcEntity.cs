/*
 * An arc segment: the endpoints come from the base, and the angle is stored unchecked.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels.DrawingEntities;

public sealed class ArcEntity : DrawingEntity
{
    public ArcEntity(Location startPoint, Location endPoint, double angle) : base(startPoint, endPoint)
    {
        Angle = angle;
    }

    public double Angle { get; }
}
