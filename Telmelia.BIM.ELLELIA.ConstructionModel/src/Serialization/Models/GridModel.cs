/*
 * Serialized grid: field distances along X and Y, plus edges and insertions that refer to each
 * other by index.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class GridModel
    {
        public List<int> DistanceX { get; set; }
        public List<int> DistanceY { get; set; }
        public List<EdgeModel> Edges { get; set; }
        public List<InsertionModel> Insertions { get; set; }
    }
}
