/*
 * Backs a ribbon combo box over reference-type items: a caption and tooltip, an observable item
 * list, visibility and enabled flags, and a selected item whose setter reports both the old and
 * the new value.
 */
using System;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon
{
    public sealed class RibbonCombo<T> : NotifyingObject where T : class
    {
        private T _selectedItem;

        /// <summary>
        /// Items starts empty, and the selection is not checked against it.
        /// </summary>
        public ObservableCollectionRange<T> Items { get; } = new ObservableCollectionRange<T>();

        public RibbonCombo(TranslatedText caption, TooltipViewModel toolTip, bool isVisibleDefault = true, bool isEnabledDefault = true)
        {
            Caption = caption ?? throw new ArgumentNullException(nameof(caption));
            ToolTip = toolTip ?? throw new ArgumentNullException(nameof(toolTip));

            IsVisible = new ObservableObject<bool>(isVisibleDefault);
            IsEnabled = new ObservableObject<bool>(isEnabledDefault);
        }

        public TranslatedText Caption { get; }

        public TooltipViewModel ToolTip { get; }

        /// <summary>
        /// Assigning the same reference again is ignored and raises nothing; otherwise
        /// OnSelectedItemChanged handlers get the previous and new item before the property-change
        /// notification, and null is accepted as either value.
        /// </summary>
        public T SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (ReferenceEquals(_selectedItem, value))
                {
                    return;
                }

                T previousItem = _selectedItem;
                _selectedItem = value;

                OnSelectedItemChanged?.Invoke(this, new ObjectInterchangedArguments<T>(previousItem, _selectedItem));

                OnPropertyChanged();
            }
        }

        public event ObjectInterchangedDelegate<T> OnSelectedItemChanged;

        public ObservableObject<bool> IsVisible { get; }

        public ObservableObject<bool> IsEnabled { get; }
    }
}
