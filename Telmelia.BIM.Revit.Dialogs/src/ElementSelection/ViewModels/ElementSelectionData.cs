/*
 * Base view model for one selectable element in the selection dialog. Subclasses supply the
 * caption, description and preview image. The base holds localized expand and collapse labels,
 * collections of parameter groups and information items, and the Checkable and Checked state. Each
 * flag raises PropertyChanged and then a typed event carrying the old and new values.
 */
using System.Windows.Media;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.Dialogs.Models;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels
{
    public abstract class ElementSelectionData : NotifyingObject
    {
        #region Caption

        public abstract string Caption { get; }

        #endregion
        #region ExpandAllText

        public string ExpandAllText { get; } = TranslationSingleton.Instance.Tx("Alle erweitern", 1000, 221);

        #endregion
        #region CollapseAllText

        public string CollapseAllText { get; } = TranslationSingleton.Instance.Tx("Alle reduzieren", 1000, 222);

        #endregion
        #region ParameterDescriptionGroups

        public ObservableCollectionRange<ParameterDescriptionGroup> ParameterDescriptionGroups { get; } = new();

        #endregion
        #region Description

        public abstract string Description { get; }

        #endregion
        #region PreviewImage

        public abstract ImageSource PreviewImage { get; }

        #endregion
        #region InformationItems

        public ObservableCollectionRange<TextWithTitle> InformationItems { get; } = new();

        #endregion

        #region Checkable

        private bool _checkable = true;

        public bool Checkable
        {
            get => _checkable;
            set
            {
                // Comparing with the stored field means repeated assignments of the same value
                // raise no events.
                if (_checkable == value) { return; }

                _checkable = value;
                OnPropertyChanged(nameof(Checkable));

                // The old value is rebuilt as the negation of the new one; this is correct because
                // the early return guarantees a real change.
                OnCheckableChanged?.Invoke(this, new ObjectInterchangedArguments<bool>(!_checkable, _checkable));
            }
        }

        public event ObjectInterchangedDelegate<bool> OnCheckableChanged;

        #endregion
        #region Checked

        private bool _checked = true;

        public bool Checked
        {
            // A non-checkable element always reads as checked: with Checkable false and the stored
            // flag false, the getter returns true.
            get => !_checkable || _checked;
            set
            {
                // This compares against the stored field, not the getter, so a value set while not
                // checkable is kept and takes effect once Checkable is true again.
                if (_checked == value) { return; }

                _checked = value;
                OnPropertyChanged(nameof(Checked));

                OnCheckedChanged?.Invoke(this, new ObjectInterchangedArguments<bool>(!_checked, _checked));
            }
        }

        public event ObjectInterchangedDelegate<bool> OnCheckedChanged;

        #endregion
    }
}
