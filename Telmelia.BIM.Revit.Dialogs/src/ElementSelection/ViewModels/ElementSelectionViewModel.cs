/*
 * Generic base for element-selection dialogs over a list of ElementSelectionData items. Apply and
 * Cancel clicks set Result to true or false. ApplyFrom loads the items, sorts them by the first
 * default column and selects the first item. Subclasses supply the columns, context-menu items and
 * title texts through abstract methods. SortElementsBy is the protected helper that reorders
 * Elements by a key. The context menu can include a selection submenu that checks or unchecks
 * every item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Templates;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels
{
    public abstract class ElementSelectionViewModel<T> : NotifyingObject
        where T : ElementSelectionData
    {
        public ObservableObject<bool?> Result { get; } = new ObservableObject<bool?>();
        public ComboItemSource<T> Elements { get; } = new ComboItemSource<T>();
        public ButtonViewModel Apply { get; } = ButtonViewModel.CreateApply();
        public ButtonViewModel Cancel { get; } = ButtonViewModel.CreateCancel();

        protected ElementSelectionViewModel()
        {
            Apply.Clicked.OnExecute += (sender, e) =>
            {
                Result.Value = true;
            };

            Cancel.Clicked.OnExecute += (sender, e) =>
            {
                Result.Value = false;
            };
        }

        private IReadOnlyList<ColumnTemplate> _columns;
        /// <summary>
        /// Columns are built on first access and cached, so GetColumns runs once. Any callbacks
        /// attached to those instances stay on the list the view reads.
        /// </summary>
        public IReadOnlyList<ColumnTemplate> Columns => _columns ?? (_columns = GetColumns().ToList());

        protected abstract IEnumerable<ColumnTemplate> GetColumns();

        /// <summary>
        /// Unlike Columns, this is not cached: each read calls GetContextMenuItems again.
        /// </summary>
        public IEnumerable<ContextMenuItem> ContextMenuItems => GetContextMenuItems();

        protected ContextMenuItem GetSelectionContextMenuItem()
        {
            // The parent entry has an empty handler and only groups the two child entries, which
            // call SetAllChecked and SetAllUnchecked.
            return new ContextMenuItem(TranslationSingleton.Instance.Tx("Selektion", 1000, 525), (s, e) => { })
            {
                Items =
                {
                    new ContextMenuItem(TranslationSingleton.Instance.Tx("Alle", 1000, 526), SetAllChecked),
                    new ContextMenuItem(TranslationSingleton.Instance.Tx("Keine", 1000, 527), SetAllUnchecked)
                }
            };
        }

        protected abstract IEnumerable<ContextMenuItem> GetContextMenuItems();

        private void SetAllChecked(object sender, EventArgs e)
        {
            // Each assignment goes through the Checked setter, so items already in that state
            // raise no events.
            foreach (var element in Elements.Items)
            {
                element.Checked = true;
            }
        }

        private void SetAllUnchecked(object sender, EventArgs e)
        {
            foreach (var element in Elements.Items)
            {
                element.Checked = false;
            }
        }

        protected void SortElementsBy<TKey>(Func<T, TKey> keySelector, ListSortDirection sortDirection)
        {
            if (keySelector == null) { throw new ArgumentNullException(nameof(keySelector)); }

            IReadOnlyList<T> sortedElements;
            // Any value other than Ascending or Descending leaves the list untouched.
            switch (sortDirection)
            {
                case ListSortDirection.Ascending:
                    // ToList fixes the new order before Items is refilled from it. OrderBy is
                    // stable, so items with equal keys keep their current relative order.
                    sortedElements = Elements.Items.OrderBy(keySelector).ToList();
                    break;
                case ListSortDirection.Descending:
                    sortedElements = Elements.Items.OrderByDescending(keySelector).ToList();
                    break;
                default:
                    return;
            }

            // The sorted copy is written back with the same AddRange call and flag that ApplyFrom
            // uses to load the list.
            Elements.Items.AddRange(sortedElements, true);
        }

        public void ApplyFrom(IReadOnlyList<T> elements)
        {
            if (elements == null) { throw new ArgumentNullException(nameof(elements)); }

            Elements.Items.AddRange(elements, true);

            // Only the first flagged column is used. With no flagged column, the items keep the
            // caller's order. Sorting runs after loading, so it acts on the new items.
            var defaultColumn = Columns.FirstOrDefault(column => column.DefaultColumn);
            defaultColumn?.RaiseOnColumnSort(ListSortDirection.Ascending);

            // Selection is set after sorting, so the first item in sorted order is picked; empty
            // input leaves SelectedItem null.
            Elements.SelectedItem = Elements.Items.FirstOrDefault();
        }

        #region TextTitle

        /// <summary>
        /// This is recomputed on every read, as are the two text properties below.
        /// </summary>
        public string TextTitle => GetTextTitle();
        protected abstract string GetTextTitle();

        #endregion
        #region TextInformationTitle

        public string TextInformationTitle => GetTextInformationTitle();
        protected abstract string GetTextInformationTitle();

        #endregion
        #region TextDescription

        public string TextDescription => GetTextDescription();
        protected abstract string GetTextDescription();

        #endregion
    }
}
