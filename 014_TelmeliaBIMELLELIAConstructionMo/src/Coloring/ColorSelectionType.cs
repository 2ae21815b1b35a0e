using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

/// <summary>
/// Which colour slot a selection applies to, outside or inside.
/// </summary>
public enum ColorSelectionType
{
    BaseColorOutside,
    BaseColorInside,
    InsertionColorOutside,
    InsertionColorInside
}
