using System;

using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Dialogs.Models;
using Telmelia.BIM.Shared.Logging.Viewer;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Dialogs.ViewModels
{
    public sealed class InfoDialogViewModel : NotifyingObject
    {
        #region Field
        private bool? _dialogResult;

        private string _logText;
        private string _legalNotesText;
        private string _okText;
        #endregion


        #region Constructor
        public InfoDialogViewModel(string dialogTitle, InfoViewModel infoViewModel, LegalNotesDialogViewModel legalNotesDialogViewData)
        {
            // An empty title is rejected here as well as null, while the two view model references
            // are only checked for null.
            if (String.IsNullOrEmpty(dialogTitle)) throw new ArgumentException("Value cannot be null or empty.", "dialogTitle"); 

            DialogTitle = dialogTitle;
            InfoViewData = infoViewModel ?? throw new ArgumentNullException("infoViewModel");
            LegalNotesDialogViewData = legalNotesDialogViewData ?? throw new ArgumentNullException("legalNotesDialogViewData");

            // Each command runs the matching private handler below.
            ShowLogCommand = new RelayCommand(OnShowLogCommand);
            ShowLegalNotesCommand = new RelayCommand(OnShowLegalNotesCommand);
            AcceptCommand = new RelayCommand(OnAcceptCommand);
        }
        #endregion


        #region Private method
        private void OnShowLogCommand(object sender, EventArgs e)
        {
            // Uses the process-wide logger instance; nothing from this view model is passed to the
            // viewer.
            LogViewer.ShowDialog(Logging.LoggerSingleton.Instance);
        }

        private void OnShowLegalNotesCommand(object sender, EventArgs e)
        {
            // The same legal-notes view model is reused on every open, so a true left over from an
            // earlier accept is cleared before it becomes the new window's data context.
            LegalNotesDialogViewData.DialogResult = null;
            // The returned result is discarded.
            LegalNotesDialogViewFactory.ShowDialog(LegalNotesDialogViewData);
        }

        private void OnAcceptCommand(object sender, EventArgs e)
        {
            // Goes through the property setter, so the DialogResult change notification is raised
            // and anything bound to it sees true.
            DialogResult = true;
        }
        #endregion


        #region Public properties > Refs
        public LegalNotesDialogViewModel LegalNotesDialogViewData { get; }
        public InfoViewModel InfoViewData { get; }
        #endregion


        #region Public properties > Bindings
        public string DialogTitle { get; }

        /// <summary>
        /// Starts null and, within this class, only ever becomes true through AcceptCommand.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }

            set
            {
                _dialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }
        #endregion        

        
        #region Public properties > Bindings > Naming ViewModel pr Properties
        /// <summary>
        /// LogText, LegalNotesText and OkText are plain display strings with no validation; every
        /// set raises a notification, even when the value is unchanged.
        /// </summary>
        public string LogText
        {
            get { return _logText; }

            set
            {
                _logText = value;
                OnPropertyChanged("LogText");
            }
        }

        public string LegalNotesText
        {
            get { return _legalNotesText; }

            set
            {
                _legalNotesText = value;
                OnPropertyChanged("LegalNotesText");
            }
        }

        public string OkText
        {
            get { return _okText; }

            set
            {
                _okText = value;
                OnPropertyChanged("OkText");
            }
        }
        #endregion


        #region Public properties > Commands
        public RelayCommand ShowLogCommand { get; }
        public RelayCommand ShowLegalNotesCommand { get; }
        public RelayCommand AcceptCommand { get; }
        #endregion
    }
}
namespace Telmelia.BIM.Shared.Dialogs.ViewModels
{
    public sealed class InfoViewModel : NotifyingObject
    {
        #region Constructor
        public InfoViewModel(string headline, string licenseInformation, string copyright)
        {
            // Empty strings are rejected too, though with ArgumentNullException rather than
            // ArgumentException.
            if (String.IsNullOrEmpty(headline)) throw new ArgumentNullException("headline");
            if (String.IsNullOrEmpty(licenseInformation)) throw new ArgumentNullException("licenseInformation");
            if (String.IsNullOrEmpty(copyright)) throw new ArgumentNullException("copyright");

            this.Headline = headline;
            LicenseInformation = licenseInformation;
            this.Copyright = copyright;
        }
        #endregion


        #region Public properties
        /// <summary>
        /// Both collections start empty and are filled by callers; they are independent of the
        /// single LicenseInformation string.
        /// </summary>
        public ObservableCollectionRange<TextWithTitle> LicenseInformations { get; } = new ObservableCollectionRange<TextWithTitle>();        
        public ObservableCollectionRange<TextWithTitle> VersionInformations { get; } = new ObservableCollectionRange<TextWithTitle>();

        public string Headline { get; }
        public string LicenseInformation { get; }
        public string Copyright { get; }
        #endregion
    }
}
