/*
 * Holds a parameter definition key and the observable list of its selectable values, each a
 * ParameterValueViewModel carrying data of type T. The display name is the key itself; the
 * constructor sets it, and SetDisplayName sets it again with change notification.
 */
using System;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class ParameterDefinitionViewModel<T> : NotifyingObject
    {
        private string _displayName;

        public ParameterDefinitionViewModel(string definitionKey)
        {
            DefinitionKey = definitionKey
                ?? throw new ArgumentNullException(nameof(definitionKey));

            SetDisplayName();
        }

        public string DefinitionKey { get; }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            private set
            {
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public void SetDisplayName()
        {
            DisplayName = DefinitionKey ?? ""; 
        }

        /// <summary>
        /// Starts empty; callers fill it with the values offered for this definition.
        /// </summary>
        public ObservableCollectionRange<ParameterValueViewModel<T>> AvailableValues { get; } = new ObservableCollectionRange<ParameterValueViewModel<T>>();
    }
}
