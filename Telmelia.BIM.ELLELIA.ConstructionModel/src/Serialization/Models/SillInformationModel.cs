/*
 * Sill settings that GetSillInformation copies one to one: two offsets, a ledge flag with five
 * ledge values, and a profile flag with two profile values.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class SillInformationModel
    {
        public int OffsetDepth { get; set; }
        public int OffsetHeight { get; set; }
        public bool LedgeAvailable { get; set; }
        public int LedgeThickness { get; set; }
        public int LedgeTilt { get; set; }
        public int LedgeDepth { get; set; }
        public int LedgeMounting { get; set; }
        public int LedgeDrip { get; set; }
        public bool ProfileAvailable { get; set; }
        public int ProfileDepth { get; set; }
        public int ProfileHeight { get; set; }
    }
}
