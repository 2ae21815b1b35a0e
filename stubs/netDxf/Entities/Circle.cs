// Replacement for netDxf's Circle (not the real netDxf library): the CIRCLE entity 018's bounding boxes test for.
// Nothing here creates one, so it holds only what 018 reads.
namespace netDxf.Entities
{
    public abstract class Circle : EntityObject
    {
        public Vector3 Center { get; }

        public double Radius { get; }
    }
}
