/*
 * Represents one node of a bindable tree. The header and tag are fixed, while the observable
 * check, image, selection and expansion state can change. Child nodes of the same type are nested
 * in an observable collection.
 */
namespace Telmelia.BIM.Revit.Dialogs.Shared;

using System;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

public sealed class TreeViewModel<T>
{
    public TreeViewModel(string header, T tag)
    {
        // Only the header is checked for null, so the tag may be null or default.
        this.Header = header ?? throw new ArgumentNullException(nameof(header));
        this.Tag = tag;
    }

    public string Header { get; }

    public T Tag { get; }

    public ObservableObject<bool> HasChecked { get; } = new();

    public ObservableObject<bool> IsChecked { get; } = new();

    public ObservableObject<bool> HasImage { get; } = new();

    public ObservableObject<System.Windows.Media.ImageSource> Image { get; } = new();

    public ObservableObject<bool> IsSelected { get; } = new();

    public ObservableObject<bool> IsExpanded { get; } = new();

    public ObservableCollectionRange<TreeViewModel<T>> Children { get; } = new();
}
