using System;

namespace Telmelia.BIM.ELLELIA.WPF.Reporting.Model;

/// <summary>
/// Ein Eintrag für die ausgewählten Baukomponenten.
/// </summary>
public sealed class ElementEntry
{
    /// <summary>
    /// Liefert den Beschriftungstext für den Eintrag.
    /// </summary>
    public string Caption { get; }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="ElementEntry"/>-Klasse.
    /// </summary>
    /// <param name="caption">Beschriftungstext.</param>
    public ElementEntry(string caption)
    {
        // Deduplication in ElementEntryComparer relies on a non-null caption, so a null is
        // rejected here rather than inside a hash set.
        Caption = caption ?? throw new ArgumentNullException(nameof(caption));
    }
}
