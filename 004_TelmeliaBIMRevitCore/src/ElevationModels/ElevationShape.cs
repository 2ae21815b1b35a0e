namespace Telmelia.BIM.Revit.Core.ElevationModels;

/// <summary>
/// Complex is the first member and therefore the default value.
/// </summary>
public enum ElevationShape
{
    Complex,
    Rectangular,
    Round
}
