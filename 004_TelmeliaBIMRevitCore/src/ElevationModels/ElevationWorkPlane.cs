namespace Telmelia.BIM.Revit.Core.ElevationModels;

/// <summary>
/// TwoDimensional is the default value.
/// </summary>
public enum ElevationWorkPlane
{
    TwoDimensional,
    ThreeDimensional
}
