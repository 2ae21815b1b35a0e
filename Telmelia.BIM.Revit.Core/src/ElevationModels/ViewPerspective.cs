/*
 * Says whether an elevation is seen from inside or outside.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public enum ViewPerspective
{
    Unknown,
    Inside,
    Outside,
}
