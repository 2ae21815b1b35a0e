namespace Telmelia.BIM.Revit.Core.ElevationModels;

/// <summary>
/// TwoDimensional is the default value.
/// </summary>
public enum ElevationWorkPlane
{
    TwoDimensional,
    ThreeDimensional,

    // The names the plug-in handler uses for the same work planes: a flat elevation stands in a wall.
    Wall = TwoDimensional,
    NotWall = ThreeDimensional
}
