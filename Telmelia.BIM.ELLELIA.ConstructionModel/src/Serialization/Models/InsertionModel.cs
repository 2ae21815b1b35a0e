/*
 * Serialized surface: its index, the sash type as an int, the filling id, its edge indices, and
 * inside and outside override colors with their use flags.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class InsertionModel
    {
        public int Id { get; set; } = -1;
        public int SashType { get; set; }
        public int FillingId { get; set; } = -1;
        public List<int> Edges { get; set; }
        public bool UseOverrideColorInside { get; set; }
        public ColorModel? OverrideColorInside { get; set; }
        public bool UseOverrideColorOutside { get; set; }
        public ColorModel? OverrideColorOutside { get; set; }
    }
}
