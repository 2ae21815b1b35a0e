/*
 * Models a ribbon gallery whose items are arranged in captioned groups. Setup copies the groups
 * into one notifying list and flattens every group's items, in group order, into a second list, so
 * the view can bind to either the grouped or the flat form. Both lists are exposed only as
 * read-only lists plus a separate change-notification view of the same collection. The selected
 * item works like the combo's: it raises OnSelectedItemChanged with the old and new value, then a
 * property change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon
{
    public sealed class RibbonGallery<T> : NotifyingObject
    {
        private RibbonGalleryItem<T> _selectedItem;

        private readonly ObservableCollectionRange<RibbonGalleryGroup<T>> _groups = new ObservableCollectionRange<RibbonGalleryGroup<T>>();

        private readonly ObservableCollectionRange<RibbonGalleryItem<T>> _items = new ObservableCollectionRange<RibbonGalleryItem<T>>();

        public RibbonGallery(bool isVisibleDefault = true, bool isEnabledDefault = true)
        {
            IsVisible = new ObservableObject<bool>(isVisibleDefault);
            IsEnabled = new ObservableObject<bool>(isEnabledDefault);
        }


        public IReadOnlyList<RibbonGalleryGroup<T>> Groups => _groups;

        /// <summary>
        /// Same object as Groups, typed so callers can subscribe to collection changes without
        /// getting the mutable collection.
        /// </summary>
        public INotifyCollectionChanged GroupsChanged => _groups;


        public IReadOnlyList<RibbonGalleryItem<T>> Items => _items;

        public INotifyCollectionChanged ItemsChanged => _items;


        public RibbonGalleryItem<T> SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (ReferenceEquals(_selectedItem, value))
                {
                    return;
                }

                RibbonGalleryItem<T> previousItem = _selectedItem;
                _selectedItem = value;

                OnSelectedItemChanged?.Invoke(this, new ObjectInterchangedArguments<RibbonGalleryItem<T>>(previousItem, _selectedItem));

                OnPropertyChanged();
            }
        }


        public event ObjectInterchangedDelegate<RibbonGalleryItem<T>> OnSelectedItemChanged;

        public ObservableObject<bool> IsVisible { get; }

        public ObservableObject<bool> IsEnabled { get; }


        /// <summary>
        /// Throws for a null list. The flat list holds the items as they were at this call, and
        /// nothing subscribes to the groups afterwards. Example: group A with items a1, a2 and
        /// group B with b1 give Items a1, a2, b1.
        /// </summary>
        public void Setup(IReadOnlyList<RibbonGalleryGroup<T>> groups)
        {
            if (groups == null)
            {
                throw new ArgumentNullException(nameof(groups));
            }

            _groups.AddRange(groups, true);
            _items.AddRange(groups.SelectMany(group => group.Items), true);
        }
    }


    public sealed class RibbonGalleryGroup<T>
    {
        public RibbonGalleryGroup(TranslatedText caption, IReadOnlyList<RibbonGalleryItem<T>> items, bool isVisibleDefault = true, bool isEnabledDefault = true)
        {
            Caption = caption ?? throw new ArgumentNullException(nameof(caption));
            Items     = items ?? throw new ArgumentNullException(nameof(items));

            IsVisible = new ObservableObject<bool>(isVisibleDefault);
            IsEnabled = new ObservableObject<bool>(isEnabledDefault);
        }

        public IReadOnlyList<RibbonGalleryItem<T>> Items { get; }

        public TranslatedText Caption { get; }

        public ObservableObject<bool> IsVisible { get; }

        public ObservableObject<bool> IsEnabled { get; }
    }
}
