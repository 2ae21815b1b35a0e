/*
 * An emergency symbol kind whose drawing files get added to Drawings after construction.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class EmergencySymbolInformation
{
    /// <summary>
    /// Starts empty and is filled by callers. The list itself can't be replaced.
    /// </summary>
    public List<FileEntry> Drawings { get; } = new();

    public EmergencySymbolInformation(EmergencySymbolType emergencySymbolType)
    {
        EmergencySymbolType = emergencySymbolType;
    }

    public EmergencySymbolType EmergencySymbolType { get; }
}
