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
    Separated
}
