/*
 * Serialized color: an id and a color type number, both -1 until set.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class ColorModel
    {
        public int Id { get; set; } = -1;
        public int ColorType { get; set; } = -1;
    }
}
