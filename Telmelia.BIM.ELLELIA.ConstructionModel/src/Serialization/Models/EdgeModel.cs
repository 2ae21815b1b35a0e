/*
 * Serialized edge holding its two node points, the indices of its side insertions (-1 where a side
 * is empty) and its section.
 */
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class EdgeModel
    {
        public int Id { get; set; } = -1;
        public Point StartNode { get; set; }
        public Point EndNode { get; set; }
        public int InsertionSide1 { get; set; } = -1;
        public int InsertionSide2 { get; set; } = -1;
        public SectionModel SectionInstance { get; set; }
    }
}
