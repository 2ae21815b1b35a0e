/*
 * Serialized color settings: the lock as an int, -1 by default, plus four optional colors that
 * stay null when no color was found.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class ColorGroupModel
    {
        public int ColorSelectionLock { get; set; } = -1;
        public ColorModel? BaseColorInside { get; set; }
        public ColorModel? BaseColorOutside { get; set; }
        public ColorModel? InsertionColorInside { get; set; }
        public ColorModel? InsertionColorOutside { get; set; }
    }
}
