namespace Telmelia.BIM.Revit.Core.ElevationModels;
/// <summary>
/// Unknown is the default value.
/// </summary>
public enum ElementClassification
{
    Unknown,
    Door,
    Window,
    CurtainWall,
    RevealTrim,
    WindowProtection,

    // The names the plug-in handler uses for the same classifications.
    Other = Unknown,
    Undefined = Unknown,
    None = Unknown,
    Fenestration = Window,
    FenestrationDoor = Door,
}
