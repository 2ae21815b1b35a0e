/*
 * Backs an info dialog by holding its title, the info content and the legal notes dialog data, and
 * by exposing commands that open the log viewer, show the legal notes dialog or accept. Accepting
 * only sets DialogResult to true and raises a change notification for a bound view to react to.
 * LogText, LegalNotesText and OkText get no constructor values, so they stay null until a caller
 * assigns them.
 */
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.MVVM;
using System;

namespace Telmelia.BIM.Shared.Windows.Dialogs.ViewModels
{
	public sealed class InfoDialogViewModel : NotifyingObject
	{
		private bool? _dialogResult;
		private string _logText;
		private string _legalNotesText;
		private string _okText;

		public InfoDialogViewModel(string dialogTitle, InfoViewModel infoViewModel,
			LegalNotesDialogViewModel legalNotesDialogViewData)
		{
			// The title must be non-empty, while the two view model arguments are only checked for
			// null.
			if (string.IsNullOrEmpty(dialogTitle))
			{
				throw new ArgumentException(message: "Value cannot be null or empty.", paramName: nameof(dialogTitle));
			}

			this.DialogTitle = dialogTitle;
			this.InfoViewData = infoViewModel ?? throw new ArgumentNullException(paramName: nameof(infoViewModel));
			this.LegalNotesDialogViewData = legalNotesDialogViewData ?? throw
				new ArgumentNullException(paramName: nameof(legalNotesDialogViewData));

			this.ShowLogCommand = new RelayCommand(this.OnShowLogCommand);
			this.ShowLegalNotesCommand = new RelayCommand(this.OnShowLegalNotesCommand);
			this.AcceptCommand = new RelayCommand(this.OnAcceptCommand);
		}

		/// <summary>
		/// Shows the log of the global LoggerSingleton instance, not of a logger passed to this
		/// view model.
		/// </summary>
		private void OnShowLogCommand(object sender, EventArgs e) =>
			LogViewerDialogViewFactory.ShowDialog(logger: LoggerSingleton.Instance);

		private void OnShowLegalNotesCommand(object sender, EventArgs e)
		{
			// The same legal notes view model is shown on every click, so a result left from an
			// earlier showing is cleared first.
			LegalNotesDialogViewData.DialogResult = null;

			LegalNotesDialogViewFactory.ShowDialog(legalNotesDialogViewData: LegalNotesDialogViewData);
		}

		private void OnAcceptCommand(object sender, EventArgs e) =>
			this.DialogResult = true;

		public LegalNotesDialogViewModel LegalNotesDialogViewData { get; }
		public InfoViewModel InfoViewData { get; }

		public string DialogTitle { get; }

		public bool? DialogResult
		{
			get => _dialogResult;
			set
			{
				_dialogResult = value;
				this.OnPropertyChanged(nameof(DialogResult));
			}
		}

		public string LogText
		{
			get => _logText;
			set
			{
				_logText = value;
				this.OnPropertyChanged(nameof(LogText));
			}
		}

		public string LegalNotesText
		{
			get => _legalNotesText;
			set
			{
				_legalNotesText = value;
				this.OnPropertyChanged(nameof(LegalNotesText));
			}
		}

		public string OkText
		{
			get => _okText;
			set
			{
				_okText = value;
				this.OnPropertyChanged(nameof(OkText));
			}
		}

		public RelayCommand ShowLogCommand { get; }
		public RelayCommand ShowLegalNotesCommand { get; }
		public RelayCommand AcceptCommand { get; }
	}
}
