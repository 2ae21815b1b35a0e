using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.WPF.Reporting.Model;

/// <summary>
/// Eine Gruppe von <see cref="ElementEntry"/>.
/// </summary>
public sealed class ElementEntryGroup
{
    /// <summary>
    /// Überschrift.
    /// </summary>
    public string Caption { get; }

    /// <summary>
    /// Alle Baukomponenten der Gruppe.
    /// </summary>
    public IReadOnlyList<ElementEntry> Entries { get; }

    /// <summary>
    /// Fläche / Länge.
    /// </summary>
    public string AreaLengthValue { get; }

    /// <summary>
    /// Ungefähr zu erwartender U-Wert
    /// </summary>
    public string PsiUValue { get; }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="ElementEntryGroup"/>-Klasse.
    /// </summary>
    /// <param name="caption">Überschrift.</param>
    /// <param name="entries">Alle Baukomponenten der Gruppe.</param>
    /// <param name="areaLengthValue">Fläche / Länge.</param>
    /// <param name="psiUValue">Ungefähr zu erwartender U-Wert.</param>
    public ElementEntryGroup(string caption, IReadOnlyList<ElementEntry> entries, string areaLengthValue, string psiUValue)
    {
        // All four strings go straight into report cells, so null is rejected; a group without a
        // value passes preformatted text instead.
        Caption = caption ?? throw new ArgumentNullException(nameof(caption));
        // An empty list is valid: the edge-seal groups carry only a caption and the length and Psi
        // values, with no component rows.
        Entries = entries ?? throw new ArgumentNullException(nameof(entries));
        AreaLengthValue = areaLengthValue ?? throw new ArgumentNullException(nameof(areaLengthValue));
        PsiUValue = psiUValue ?? throw new ArgumentNullException(nameof(psiUValue));
    }
}
