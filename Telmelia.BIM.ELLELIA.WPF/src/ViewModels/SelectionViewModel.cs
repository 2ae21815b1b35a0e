/*
 * Base view model for a selection page with back and next navigation, a search filter and an item
 * list. Subclasses supply items through GenerateItems, which runs lazily on the first read of
 * Items. Each item's select command is wired to set SelectedItem. A change to FilterEntry is
 * forwarded to FilterItems. The Back and Next commands raise OnBack and OnNext for whoever hosts
 * the page. Dispose drops the items, so the next read builds and wires them again.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using static Telmelia.Framework.Translation.GlobalTranslation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public abstract class SelectionViewModel : NotifyingObject
{
    private SelectionViewItem _selectedItem;
    private DisposableList<SelectionViewItem> _items;

    protected SelectionViewModel(TranslatedText title)
    {
        // A null title throws at once, so Title is never null afterwards.
        Title = title ?? throw new ArgumentNullException(nameof(title));
        
        // Property initializers run before the constructor body, so both commands exist by the
        // time they are wired here.
        OnBackCommand.OnExecute += (sender, args) => InvokeOnBack();
        OnNextCommand.OnExecute += (sender, args) => InvokeOnNext();
    }

    public TranslatedText Title { get; }
    public event EventHandler OnNext;
    protected virtual void InvokeOnNext() => OnNext?.Invoke(this, EventArgs.Empty);
    public event EventHandler OnBack;
    protected virtual void InvokeOnBack() => OnBack?.Invoke(this, EventArgs.Empty);
    public event EventHandler<bool> OnClose;
    /// <summary>
    /// No command in this class raises OnClose; subclasses call this with the dialog result.
    /// </summary>
    protected virtual void InvokeOnClose(bool dialogResult) => OnClose?.Invoke(this, dialogResult);

    public TranslatedText SearchText { get; } = new(() => Instance.Tx("Suchen..."));
    public RelayCommand OnNextCommand { get; } = new();
    public RelayCommand OnBackCommand { get; } = new();

    private bool _isBackButtonVisible = true;
    public bool IsBackButtonVisible
    {
        get => _isBackButtonVisible;
        set
        {
            if (_isBackButtonVisible == value)
                return;

            _isBackButtonVisible = value;
            OnPropertyChanged(nameof(IsBackButtonVisible));
        }
    }
    
    public SelectionViewItem SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (_selectedItem == value)
                return;

            _selectedItem = value;
            OnPropertyChanged(nameof(SelectedItem));
        }
    }
    
    /// <summary>
    /// The list is built on first access only. Later reads return the same instance until Dispose
    /// clears it.
    /// </summary>
    public IReadOnlyList<SelectionViewItem> Items
    {
        get
        {
            if (_items != null)
                return _items;

            _items = new DisposableList<SelectionViewItem>();
            _items.AddRange(GenerateItems());

            foreach (var item in _items)
            {
                // foreach gives each iteration its own item variable, so each handler selects the
                // item it belongs to.
                item.SelectCommand.OnExecute += (sender, args) => SelectedItem = item;
            }
            
            return _items;
        }
    }

    private string _filterEntry = string.Empty;
    public string FilterEntry
    {
        get => _filterEntry;
        set
        {
            if (_filterEntry == value)
                return;
            
            _filterEntry = value;
            OnPropertyChanged(nameof(FilterEntry));
            // Filtering runs after the change notification, and only on a real change. Setting the
            // same text again skips refiltering.
            FilterItems(value);
        }
    }

    protected abstract IEnumerable<SelectionViewItem> GenerateItems();
    public abstract void FilterItems(string filter);

    /// <summary>
    /// Clearing the field after disposal makes a later Items read regenerate and rewire a fresh
    /// list.
    /// </summary>
    public void Dispose()
    {
        _items?.Dispose();
        _items = null;
    }
}
