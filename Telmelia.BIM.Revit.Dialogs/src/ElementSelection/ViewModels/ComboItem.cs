/*
 * Immutable pairing of a required, non-null display string with an arbitrary tag value, which may
 * be null.
 */
using System;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
public sealed class ComboItem<T>
{
    public string DisplayText { get; }
    public T Tag { get; }

    public ComboItem(string displayText, T tag)
    {
        DisplayText = displayText ?? throw new ArgumentNullException(paramName: nameof(displayText));
        Tag = tag;
    }
}
