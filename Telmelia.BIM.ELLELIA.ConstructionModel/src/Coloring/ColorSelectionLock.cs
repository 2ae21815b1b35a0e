using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

/// <summary>
/// How colour choices are tied together.
/// </summary>
public enum ColorSelectionLock
{
    Complete,
    Perspective,
    Separated,

    // The callers' names: one colour for everything, one per side (two-tone), or every slot apart.
    None = Complete,
    OneColor = Complete,
    TwoTone = Perspective,
    ColorInvertPerspective = Perspective,
    AllDifferent = Separated,
    SeparatedColorsInvertPerspective = Separated,
    Filling = Separated,

    /// <summary>
    /// No lock chosen yet; unlike the default value it matches none of the modes.
    /// </summary>
    Undefined = -1
}
