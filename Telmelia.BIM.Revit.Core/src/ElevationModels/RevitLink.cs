/*
 * Identifies an element in Revit by a flag, a numeric element id and a unique id string.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class RevitLink
{
    /// <summary>
    /// A shared instance for "no link": IsLinked is false, ElementId is -1 and UniqueId is empty.
    /// </summary>
    public static RevitLink Empty { get; } = new RevitLink(false, -1, string.Empty);

    public RevitLink(bool isLinked, long elementId, string uniqueId)
    {
        IsLinked = isLinked;
        ElementId = elementId;
        UniqueId = uniqueId ?? throw new ArgumentNullException(nameof(uniqueId));
    }

    public bool IsLinked { get; }

    public long ElementId { get; }

    public string UniqueId { get; }
}
