/*
 * Describes a drainage setup that cannot change after construction: a colour plus three identifier
 * and name pairs for the cap, the type and the mullion type. Unlike the other constructors here,
 * this one checks nothing, so Color and any of the names may be null.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class Drainage
    {
        public Drainage(
            ElementColor color,
            byte drainageCapId,
            string drainageCap,
            byte drainageTypeId,
            string drainageType,
            byte drainageMullionTypeId,
            string drainageMullionType)
        {
            // Assignments follow property order, not parameter order, with each name set before
            // its byte identifier.
            Color = color;
            DrainageCap = drainageCap;
            DrainageCapId = drainageCapId;
            DrainageType = drainageType;
            DrainageTypeId = drainageTypeId;
            DrainageMullionType = drainageMullionType;
            DrainageMullionTypeId = drainageMullionTypeId;
        }

        public ElementColor Color { get; }
        public string DrainageCap { get; }
        public byte DrainageCapId { get; }
        public string DrainageType { get; }
        public byte DrainageTypeId { get; }
        public string DrainageMullionType { get; }
        public byte DrainageMullionTypeId { get; }
    }
}
