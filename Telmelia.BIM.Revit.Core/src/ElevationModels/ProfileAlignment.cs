/*
 * The sides a wall section profile can be aligned to.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public enum ProfileAlignment
{
    Always,
    Top,
    Bottom,
    Left,
    Right,
}
