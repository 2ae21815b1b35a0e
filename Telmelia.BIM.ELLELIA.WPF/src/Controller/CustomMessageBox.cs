/*
 * Builds and shows message dialogs with translated captions and button texts. Each method creates
 * CustomMessageBoxButton objects and adds them to a CustomMessageBoxViewModel. It wires each
 * button's Clicked command to set the view model's DialogResult, then shows the view through
 * ViewFactory. Show, ShowChoice and ShowRetryChoice return the bool from ViewFactory.Show
 * directly, while the save and export choices carry a three-way answer through a captured local.
 * The error, info, warning and impossible-action helpers only pick a translated caption or text
 * and delegate to Show.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public static class CustomMessageBox
    {
        /// <summary>
        /// Shows a single OK button marked as both default and cancel, so the only value any button
        /// sets is true. The return value is whatever ViewFactory.Show reports.
        /// </summary>
        public static bool Show(string message, string caption, bool requireLogButton = false)
        {
            if (message is null) throw new ArgumentNullException(nameof(message));
            if (caption is null) throw new ArgumentNullException(nameof(caption));

            var okayButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("OK", 900, 143),
                IsDefault = true,
                IsCancel = true
            };
            
            var viewModel = new CustomMessageBoxViewModel(caption, message);
            viewModel.Buttons.AddRange(new[] { okayButton }, true);
            okayButton.Clicked.OnExecute += (_, _) => { viewModel.DialogResult.Value = true; };
            // The log button stays hidden unless the caller asks for it.
            viewModel.LogButton.IsVisible = requireLogButton;
            return ViewFactory.Show<CustomMessageBoxView>(viewModel, false);
        }

        /// <summary>
        /// Offers OK and Cancel: OK sets DialogResult to true and Cancel sets it to false, so the
        /// returned bool carries a yes/no decision.
        /// </summary>
        public static bool ShowChoice(string message, string caption, bool requireLogButton = false)
        {
            if (message is null) throw new ArgumentNullException(nameof(message));
            if (caption is null) throw new ArgumentNullException(nameof(caption));

            var okayButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("OK", 900, 143),
                IsDefault = true
            };
            
            var cancelButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Abbrechen", 900, 261),
                IsCancel = true
            };
            
            var viewModel = new CustomMessageBoxViewModel(caption, message);
            viewModel.Buttons.AddRange(new[] { okayButton, cancelButton }, true);
            okayButton.Clicked.OnExecute += (_, _) => { viewModel.DialogResult.Value = true; };
            cancelButton.Clicked.OnExecute += (_, _) => { viewModel.DialogResult.Value = false; };
            viewModel.LogButton.IsVisible = requireLogButton;
            return ViewFactory.Show<CustomMessageBoxView>(viewModel, false);
        }
        
        /// <summary>
        /// Error dialogs always show the log button, whatever the caller wants.
        /// </summary>
        public static bool ShowErrorMessage(string message)
        {
            if (message is null) throw new ArgumentNullException(nameof(message));
            return Show(message, GlobalTranslation.Instance.Tx("Fehler", 900, 615), true);
        }

        /// <summary>
        /// Shows a fixed translated text as an error, so the log button is visible here too.
        /// </summary>
        public static bool ShowCriticalErrorMessage()
        {
            return ShowErrorMessage(GlobalTranslation.Instance.Tx("Es ist ein schwerwiegender Fehler aufgetreten. Das Programm muss geschlossen werden.", 900, 611));
        }

        /// <summary>
        /// The file name goes to Tx as the value for the #1 placeholder in the translated text.
        /// </summary>
        public static bool ShowImportErrorMessage(string filename)
        {
            if (filename is null) throw new ArgumentNullException(nameof(filename));
            return ShowErrorMessage(GlobalTranslation.Instance.Tx("Import der Datei '#1' nicht möglich.", 900, 950, filename));
        }
        
        /// <summary>
        /// Uses the translated hint caption and leaves the log button to the caller.
        /// </summary>
        public static bool ShowInfoMessage(string message, bool requireLogButton = false)
        {
            if (message is null) throw new ArgumentNullException(nameof(message));
            return Show(message, GlobalTranslation.Instance.Tx("Hinweis", 900, 919), requireLogButton);
        }

        /// <summary>
        /// Tells the user that the action is not possible with the selected suite, shown as an info
        /// message.
        /// </summary>
        public static bool ImpossibleActionMessage(bool requireLogButton = false)
        {
            return ShowInfoMessage(GlobalTranslation.Instance.Tx("Diese Aktion ist mit der gewählten Suite nicht möglich.", 900, 616), requireLogButton);
        }

        /// <summary>
        /// Same as ShowInfoMessage, but with the translated warning caption.
        /// </summary>
        public static bool ShowWarningMessage(string message, bool requireLogButton = false)
        {
            if (message is null) throw new ArgumentNullException(nameof(message));
            return Show(message, GlobalTranslation.Instance.Tx("Warnung", 900, 820), requireLogButton);
        }

        /// <summary>
        /// Only caption is checked for null. Message gets two line breaks and the translated retry
        /// question appended, so a null message yields just the blank lines and the question.
        /// </summary>
        public static bool ShowRetryChoice(string message, string caption, bool requireLogButton = false)
        {
            if (caption is null) throw new ArgumentNullException(nameof(caption));
            
            message += Environment.NewLine + Environment.NewLine + GlobalTranslation.Instance.Tx("Soll der Vorgang wiederholt werden?", 900, 763);
                

            // The default button carries the retry text but still reports true, like OK in
            // ShowChoice; Cancel reports false.
            var okayButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Wiederholen", 900, 762),
                IsDefault = true
            };
            
            var cancelButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Abbrechen", 900, 261),
                IsCancel = true
            };
            
            var viewModel = new CustomMessageBoxViewModel(caption, message);
            viewModel.Buttons.AddRange(new[] { okayButton, cancelButton }, true);
            okayButton.Clicked.OnExecute += (_, _) => { viewModel.DialogResult.Value = true; };
            cancelButton.Clicked.OnExecute += (_, _) => { viewModel.DialogResult.Value = false; };
            viewModel.LogButton.IsVisible = requireLogButton;
            return ViewFactory.Show<CustomMessageBoxView>(viewModel, false);
        }

        /// <summary>
        /// Returns true for save, false for do not save and null for cancel. The program name is
        /// the caption, and the file name is wrapped in double quotes before it is put into the
        /// question.
        /// </summary>
        public static bool? ShowSaveChoice(string programName, string fileName, bool requireLogButton = false)
        {
            if (programName is null) throw new ArgumentNullException(nameof(programName));
            if (fileName is null) throw new ArgumentNullException(nameof(fileName));
            
            var message = GlobalTranslation.Instance.Tx("Möchten Sie die Änderungen an #1 speichern?", 900, 712, '"' + fileName + '"');

            var saveButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Speichern", 900, 713),
                IsDefault = true
            };

            var dontSaveButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Nicht speichern", 900, 714)
            };

            var cancelButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Abbrechen", 900, 134),
                IsCancel = true
            };

            var viewModel = new CustomMessageBoxViewModel(programName, message);
            viewModel.Buttons.AddRange(new[] { saveButton, dontSaveButton, cancelButton }, true);

            // All three buttons set DialogResult to true, so the answers are told apart only by
            // this captured local. If the dialog closes without any button click, result stays
            // null, the same as cancel.
            bool? result = null;
            saveButton.Clicked.OnExecute += (_, _) =>
            {
                viewModel.DialogResult.Value = true;
                result = true;
            };
            dontSaveButton.Clicked.OnExecute += (_, _) =>
            {
                viewModel.DialogResult.Value = true;
                result = false;
            };
            cancelButton.Clicked.OnExecute += (_, _) =>
            {
                viewModel.DialogResult.Value = true;
                result = null;
            };

            viewModel.LogButton.IsVisible = requireLogButton;
            // The bool from Show is ignored here. Result is read after Show returns and holds
            // whatever the last clicked button stored.
            ViewFactory.Show<CustomMessageBoxView>(viewModel);
            return result;
        }

        /// <summary>
        /// Follows the same three-way pattern as ShowSaveChoice: true for export, false for do not
        /// export, and null for cancel or no click.
        /// </summary>
        public static bool? ShowExportChoice(string programName, bool requireLogButton = false)
        {
            if (programName is null) throw new ArgumentNullException(nameof(programName));

            var message = GlobalTranslation.Instance.Tx("Soll die Position exportiert werden?", 900, 819);

            var exportButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Exportieren", 900, 717),
                IsDefault = true
            };

            var dontExportButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Nicht exportieren", 900, 718)
            };

            var cancelButton = new CustomMessageBoxButton
            {
                Text = GlobalTranslation.Instance.Tx("Abbrechen", 900, 134),
                IsCancel = true
            };

            var viewModel = new CustomMessageBoxViewModel(programName, message);
            viewModel.Buttons.AddRange(new List<CustomMessageBoxButton> { exportButton, dontExportButton, cancelButton });

            bool? result = null;
            exportButton.Clicked.OnExecute += (_, _) =>
            {
                viewModel.DialogResult.Value = true;
                result = true;
            };
            dontExportButton.Clicked.OnExecute += (_, _) =>
            {
                viewModel.DialogResult.Value = true;
                result = false;
            };
            cancelButton.Clicked.OnExecute += (_, _) =>
            {
                viewModel.DialogResult.Value = true;
                result = null;
            };

            viewModel.LogButton.IsVisible = requireLogButton;
            ViewFactory.Show<CustomMessageBoxView>(viewModel);
            return result;
        }
    }
}
