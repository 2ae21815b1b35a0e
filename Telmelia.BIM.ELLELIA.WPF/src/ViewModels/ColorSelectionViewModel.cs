/*
 * Wraps one color combo: a list of ColorItem entries with a selected item, a bindable label, and a
 * grouped view of the same list. Items are loaded from a suite, and the selection is set from a
 * model color rather than from an item.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class ColorSelectionViewModel : NotifyingObject
{
    public ComboItemSource<ColorItem> ItemSource { get; } = new ComboItemSource<ColorItem>();
    public ObservableObject<string?> Description { get;  } = new ObservableObject<string?>();

    public ColorSelectionViewModel()
    {
        // The default view is the one WPF uses when a control binds to this collection, so adding
        // grouping by ColorGroup here groups the items wherever the list is bound.
        ICollectionView view = CollectionViewSource.GetDefaultView(ItemSource.Items);
        view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ColorItem.ColorGroup)));
        ColorItemCollectionView = view;
    }

    public ICollectionView ColorItemCollectionView { get;  }

    public void SetSelectedItemFrom(ModelColor modelColor)
    {
        // Compares each Entry with ==; when nothing matches, FirstOrDefault gives null, which
        // clears the selection.
        ItemSource.SelectedItem = ItemSource.Items.FirstOrDefault(item => item.Entry == modelColor);
    }

    public void RecreateColorsFrom(Suite suite)
    {
        if (suite == null)
        {
            throw new ArgumentNullException(nameof(suite));
        }

        // Appends the suite's items and then resets the selection; passing null selects no item
        // unless some item's Entry is null.
        ItemSource.Items.AddRange(ColorItem.CreateItemsFromSuite(suite));
        SetSelectedItemFrom(null);
    }
}
