// Replacement for netDxf's Spline (not the real netDxf library): the SPLINE entity 018's bounding boxes test for.
// Nothing here creates one, so it holds only what 018 reads.
namespace netDxf.Entities
{
    public abstract class Spline : EntityObject
    {
        public Vector3[] ControlPoints { get; }
    }
}
