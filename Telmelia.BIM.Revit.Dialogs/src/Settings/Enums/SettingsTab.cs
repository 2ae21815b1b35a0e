namespace Telmelia.BIM.Revit.Dialogs.Settings.Enums;
/// <summary>
/// Unknown comes first, so it is the enum's default zero value.
/// </summary>
public enum SettingsTab
{
    Unknown,
    General,
    Import,
    Section,
}
