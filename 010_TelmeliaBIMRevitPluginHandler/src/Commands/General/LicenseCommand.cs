using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Licenses;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.Shared.Windows.Dialogs;
using Telmelia.BIM.Shared.Windows.Dialogs.Models;
using Telmelia.BIM.Shared.Windows.Dialogs.ViewModels;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General {

    /// <summary>
    /// Forwarded command which shows the license information.
    /// </summary>
    public sealed class LicenseCommand : IForwardedCommand {

        /// <inheritdoc />
        /// <exception cref="ArgumentNullException"><paramref name="parameter"/> is <c>null</c>.</exception>
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter) {
            if (parameter == null) {
                throw new ArgumentNullException(nameof(parameter));
            }

            // Reads the version resource of the assembly file this code runs from. FileVersion,
            // ProductVersion and LegalCopyright below all come from it, so they describe that
            // assembly, not Revit.
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            var programName = parameter.UiApplication.ActiveAddInId.GetAddInName();
            var userName = parameter.UiApplication.Application.Username;

            var pluginVersion = parameter.EnvironmentInformation.Distribution;
            var pluginVersionTitle = GlobalTranslation.Instance.Tx("#1-Pluginversion: ", 1000, 470,
                pluginVersion);

            var apiPath = parameter.EnvironmentSettings.ApiSettings.ApiPath;

            // A null or empty API path is replaced by a placeholder text, so the directory row is
            // never blank.
            if (string.IsNullOrEmpty(apiPath)) {
                apiPath = GlobalTranslation.Instance.Tx("Kein API Pfad gesetzt", 1000, 151);
            }

            var languageType = LanguageTypeToCultureInfoConverter.Convert(parameter.UiApplication.Application.Language);
            var languageInformation = languageType.ToLanguageLabel();

            var versionInformations = new List<TextWithTitle>();
            // The plugin version row is added only when a distribution version exists. The list
            // then has four rows, plugin version first; without it the list has three.
            if (parameter.EnvironmentInformation.DistributionVersion != null) {
                versionInformations.Add(new TextWithTitle(pluginVersionTitle, parameter.EnvironmentInformation.DistributionVersion.ToString()));
            }
            versionInformations.Add(new TextWithTitle(_fileVersionTitle, versionInfo.FileVersion));
            versionInformations.Add(new TextWithTitle(_productVersionTitle, versionInfo.ProductVersion));
            versionInformations.Add(new TextWithTitle("Revit Version:", parameter.UiApplication.Application.VersionBuild));

            var licenseInformations = new List<TextWithTitle>() {
                new TextWithTitle(_userTitle, userName),
                new TextWithTitle(_directoryTitle, apiPath),
                new TextWithTitle(_programNameTitle, programName),
                new TextWithTitle(_languageTitle, languageInformation),
            };

            var dialogText = _attention + System.Environment.NewLine + System.Environment.NewLine + versionInfo.LegalCopyright;
            var infoViewModel = new InfoViewModel(_textTitle, _licenseInformation, dialogText);

            infoViewModel.LicenseInformations.AddRange(licenseInformations);
            infoViewModel.VersionInformations.AddRange(versionInformations);

            // Legal information
            var licenses = LegalNoteFactory.Create().Select(legalNote => new LegalNoteItem(legalNote.Name, legalNote.Note)).ToList();

            var licenseViewModel = new LegalNotesViewModel();
            licenseViewModel.Licenses.AddRange(licenses, true);
            // First throws InvalidOperationException on an empty list, so this step needs
            // LegalNoteFactory.Create to yield at least one note.
            licenseViewModel.SelectedLicense = licenseViewModel.Licenses.First();
            var legalNotesViewModel = new LegalNotesDialogViewModel(licenseViewModel, _legalNotesDialogViewTitle, _okText);

            // The dialog's return value is discarded, and the method returns Succeeded however the
            // dialog was closed.
            _ = InfoDialogViewFactory.ShowDialog(new InfoDialogViewModel(_textTitle, infoViewModel, legalNotesViewModel) {
                LogText = _logText,
                LegalNotesText = _legalNotesText,
                OkText = _okText
            });

            return new ForwardedCommandResult(Result.Succeeded);
        }

        /// <inheritdoc />
        public bool IsCommandAvailable(ForwardedCommandParameter parameter) => true;

        /// <summary>
        /// These field initializers run each time a LicenseCommand is constructed, before any
        /// Execute call, so every label stays the same for the lifetime of the instance.
        /// </summary>
        private readonly string _textTitle = GlobalTranslation.Instance.Tx("Information", 1000, 152);
        private readonly string _fileVersionTitle = GlobalTranslation.Instance.Tx("Runtime-Dateiversion: ", 1000, 471);
        private readonly string _productVersionTitle = GlobalTranslation.Instance.Tx("Runtime-Produktversion: ", 1000, 472);
        private readonly string _licenseInformation = GlobalTranslation.Instance.Tx("Lizenzinformationen:", 1000, 155);
        private readonly string _userTitle = GlobalTranslation.Instance.Tx("Benutzer: ", 1000, 156);
        private readonly string _directoryTitle = GlobalTranslation.Instance.Tx("Verzeichnis: ", 1000, 157);
        private readonly string _programNameTitle = GlobalTranslation.Instance.Tx("Programm: ", 1000, 158);
        private readonly string _languageTitle = GlobalTranslation.Instance.Tx("Sprache: ", 1000, 159);
        private readonly string _legalNotesDialogViewTitle = GlobalTranslation.Instance.Tx("Lizenzen", 1000, 474);
        private readonly string _attention = GlobalTranslation.Instance.Tx("Achtung: Dieses Programm ist urheberrechtlich geschützt. Unbefugte Vervielfältigung oder unbefugter Vertrieb des Programms oder eines Teils davon, sind strafbar.", 1000, 160);
        private readonly string _logText = GlobalTranslation.Instance.Tx("Log", 1000, 213);
        private readonly string _okText = GlobalTranslation.Instance.Tx("Ok", 1000, 162);
        private readonly string _legalNotesText = GlobalTranslation.Instance.Tx("Lizenzen", 1000, 475);
    }
}
