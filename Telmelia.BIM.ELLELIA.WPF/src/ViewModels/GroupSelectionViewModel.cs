/*
 * Shows a group-selection dialog with one tile per suite definition group, and also lets the user
 * pick a construction file from the recent-files list or a file dialog instead. Picking a file
 * stores its path in SelectedFileEntry and closes the dialog with a true result. Picking a tile
 * sets SelectedItem and moves to the next step through InvokeOnNext. The base class obtains the
 * tiles from GenerateItems, and FilterItems later hides or shows them for a search text.
 */
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public sealed class GroupSelectionViewModel : SelectionViewModel
{
    public RecentFilesViewModel RecentFilesViewData { get; } = new();
    public RelayCommand OpenFileDialogCommand { get; } = new();
    public TranslatedText OpenPositionText { get; } = new(() => GlobalTranslation.Instance.Tx("Position öffnen", scopeId: 900, id: 847));
    public TranslatedText RecentFilesText { get; } = new(() => GlobalTranslation.Instance.Tx("Zuletzt verwendet", scopeId: 900, id: 673));

    public GroupSelectionViewModel(GroupSelectionModel model) :
        base(new TranslatedText(() => GlobalTranslation.Instance.Tx("Gruppen Auswahldialog", scopeId: 900, id: 309)))
    {
        Model = model ?? throw new ArgumentNullException(nameof(model));

        IsBackButtonVisible = false;
        IsFileHandlerVisible = model.IsFileHandlerVisible;
        // BrandingLogo is only set when the startup logo yields an image, so otherwise it stays
        // null.
        if (Model.StartupInformations.BrandingLogo.TryGetImage(out byte[] logo))
        {
            BrandingLogo = logo;
        }

        OpenFileDialogCommand.OnExecute += OpenFileDialog;

        RecentFilesViewData.AddRecentFilesFrom(model.StartupInformations.UserSettings.FileSettings.RecentFiles);
        // The recent-files list and the file dialog both end in SetSelectedFileEntry, so either
        // path closes this dialog.
        RecentFilesViewData.OnSelectedFileEntry += (sender, e) => SetSelectedFileEntry(e);
    }

    public bool IsFileHandlerVisible { get; }
    public string? SelectedFileEntry { get; private set; }

    private void OpenFileDialog(object? sender, EventArgs e)
    {
        // If the dialog is cancelled, nothing changes and this dialog stays open.
        if (Controller.ConstructionFileController.OpenFileDialog(out string filename, ""))
        {
            SetSelectedFileEntry(filename);
        }
    }

    private void SetSelectedFileEntry(string filename)
    {
        // The null check runs before InvokeOnClose, so the dialog is never closed with a true
        // result and no file entry.
        SelectedFileEntry = filename ?? throw new ArgumentNullException(nameof(filename));
        InvokeOnClose(dialogResult: true);
    }

    public byte[]? BrandingLogo { get; }
    public GroupSelectionModel Model { get; }

    protected override IEnumerable<SelectionViewItem> GenerateItems()
    {
        List<SelectionViewItem> items = [];
        foreach (SuiteDefinitionSelectionItem item in Model.SuiteDefinitionSelectionItems)
        {
            // Groups without models are skipped, because the tile image is taken from the first
            // model.
            if (item.SuiteDefinitionSelectionModels.Count == 0)
            {
                continue;
            }

            SuiteDefinitionSelectionModel first = item.SuiteDefinitionSelectionModels[0];
            string title = item.Name;
            SelectionViewItem selectionViewGroup = new()
            {
                Content = item.SuiteDefinitionSelectionModels,
                IsVisible = true,
                Name = title,
                ToolTip = title,
                IsLocked = false,
                ImageStream = first.Group.Item.CreatePictureStream()
            };
            // The lambda captures this tile, so each tile's command selects itself.
            selectionViewGroup.SelectCommand.OnExecute += (sender, args) => ParameterGroupSelected(selectionViewGroup);
            items.Add(selectionViewGroup);
        }

        return items;
    }

    public override void FilterItems(string filter)
    {
        foreach (SelectionViewItem selectionViewItem in Items)
        {
            // The match ignores case and checks the name and the tooltip separately. An empty
            // filter shows every item that has a name or a tooltip, while an item with neither is
            // always hidden. For example, the filter "alu" shows an item named "Aluminium".
            bool isVisibleByName = !string.IsNullOrEmpty(selectionViewItem.Name) &&
                                   (string.IsNullOrEmpty(filter) || selectionViewItem.Name.ToUpperInvariant().Contains(filter.ToUpperInvariant()));
            bool isVisibleByToolTip = !string.IsNullOrEmpty(selectionViewItem.ToolTip) &&
                                      (string.IsNullOrEmpty(filter) || selectionViewItem.ToolTip.ToUpperInvariant().Contains(filter.ToUpperInvariant()));
            selectionViewItem.IsVisible = isVisibleByName || isVisibleByToolTip;
        }
    }

    private void ParameterGroupSelected(SelectionViewItem selectedItem)
    {
        // SelectedItem is set before InvokeOnNext, so whatever handles the next step can read it.
        SelectedItem = selectedItem;
        InvokeOnNext();
    }
}
