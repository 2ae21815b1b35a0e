/*
 * Names the directions in which a cut through an elevation can run.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;
public enum CutOrientation
{
    Unknown,
    Vertical,
    Horizontal,
    Diagonally,
}
