/*
 * Supplies the column header texts and tooltips for the merge table, plus its row and context-menu
 * collections. Most texts are fetched through TranslationSingleton on every read. Only the API
 * column header is stored: it starts with the branding "Api" and is rebuilt by SetProgramBranding,
 * which raises PropertyChanged so the header updates. Callers fill Entries with
 * InstanceMergeEntryViewModel rows.
 */
using System;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class InstanceMergeViewModel : NotifyingObject
    {
        /// <summary>
        /// Set by a field initializer, so a label already exists before any branding is applied.
        /// </summary>
        private string _apiInstanceText = CreateElementLabel("Api");

        /// <summary>
        /// Computed on every read, so the Revit column header follows the current
        /// TranslationSingleton state.
        /// </summary>
        public string RevitInstanceText => $"{TranslationSingleton.Instance.Tx("Familieninstanz", 1000, 360 /* Text _ ID4 */)} (Revit)";

        public string RevitInstanceToolTipText =>
            TranslationSingleton.Instance.Tx("Die Familieninstanz aus Revit.", 1000, 361 /* Text _ ID6 */);

        public string ApiInstanceText
        {
            get
            {
                return _apiInstanceText;
            }
            private set
            {
                _apiInstanceText = value;
                base.OnPropertyChanged(nameof(ApiInstanceText));
            }
        }

        public void SetProgramBranding(string programBranding)
        {
            if (programBranding == null)
            {
                throw new System.ArgumentNullException(nameof(programBranding));
            }

            // Example: SetProgramBranding("X") sets ApiInstanceText to the Element label followed
            // by " (X)". A null argument throws before the label changes.
            ApiInstanceText = CreateElementLabel(programBranding);
        }

        private static string CreateElementLabel(string programBranding)
        {
            if (programBranding == null)
            {
                throw new System.ArgumentNullException(nameof(programBranding));
            }

            return $"{TranslationSingleton.Instance.Tx("Element", 1000, 362 /* Text _ ID2 */)} ({programBranding})";
        }

        public string ApiInstanceToolTipText =>
            TranslationSingleton.Instance.Tx("Das über die Api verknüpfte Element.", 1000, 363 /* Text _ ID5 */);

        public string PossibleActionsText =>
            TranslationSingleton.Instance.Tx("Aktionen", 1000, 364 /* Text _ ID7 */);

        public string PossibleActionsToolTipText =>
            TranslationSingleton.Instance.Tx("Die möglichen Aktionen zur Verknüpfung zwischen Familieninstanz und Positionselement.", 1000, 365 /* Text _ ID8 */);

        public ObservableCollectionRange<InstanceMergeEntryViewModel> Entries { get; } =
            [];

        public ObservableCollectionRange<ContextMenuItem> MenuItems { get; } =
            [];
    }
}
