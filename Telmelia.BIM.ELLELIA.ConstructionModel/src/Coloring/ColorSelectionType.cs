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
    InsertionColorInside,

    // The callers name the slots after what is coloured: the system (base) colour of frame and
    // construction, and the insertion (sash, filling surroundings) colour, each outside and inside.
    Outside = BaseColorOutside,
    Exterior = BaseColorOutside,
    SystemOutside = BaseColorOutside,
    ConstructionOutside = BaseColorOutside,
    BaseWindowOutside = BaseColorOutside,
    EnvironmentOutside = BaseColorOutside,
    ProfileFrame = BaseColorOutside,
    Inside = BaseColorInside,
    Interior = BaseColorInside,
    SystemInside = BaseColorInside,
    ConstructionInside = BaseColorInside,
    BaseWindowInside = BaseColorInside,
    EnvironmentInside = BaseColorInside,
    ProfileFixedGlazing = BaseColorInside,
    InsertionOutside = InsertionColorOutside,
    ExteriorInsertion = InsertionColorOutside,
    FillingEnvironmentOutside = InsertionColorOutside,
    ProfileSashFrontSash = InsertionColorOutside,
    InsertionInside = InsertionColorInside,
    InteriorInsertion = InsertionColorInside,
    FillingEnvironmentInside = InsertionColorInside,
    ProfileSashBackSash = InsertionColorInside
}
