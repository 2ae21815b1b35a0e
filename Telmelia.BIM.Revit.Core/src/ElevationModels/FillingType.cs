/*
 * Classifies a filling as glass, panel or unknown.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public enum FillingType
{
    Unknown,
    Glass,
    Panel
}
