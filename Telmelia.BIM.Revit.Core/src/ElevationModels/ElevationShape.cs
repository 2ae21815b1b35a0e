namespace Telmelia.BIM.Revit.Core.ElevationModels;

/// <summary>
/// Complex is the first member and therefore the default value.
/// </summary>
public enum ElevationShape
{
    Complex,
    Rectangular,
    Round,

    // The names the plug-in handler uses for the same shapes.
    NotRectangular = Complex,
    Position = Complex,
    RoundedTop = Round
}
