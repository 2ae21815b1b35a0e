using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Licenses;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Shared.Windows.Dialogs;
using Telmelia.BIM.Shared.Windows.Dialogs.Models;
using Telmelia.BIM.Shared.Windows.Dialogs.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.General
{
    public sealed class LicenseCommand : IForwardedCommand
    {
        #region UI Language

        /// <summary>
        /// Each label in this region is translated once, when the command object is constructed, so
        /// an existing instance keeps the language that was active at that moment.
        /// </summary>
        private readonly string _textTitle = Core.Localization.TranslationSingleton.Instance.Tx(
            "Information");

        private readonly string _fileVersionTitle = Core.Localization.TranslationSingleton.Instance.Tx(
            "Runtime-Dateiversion: ");

        private readonly string _productVersionTitle = Core.Localization.TranslationSingleton.Instance.Tx(
            "Runtime-Produktversion: ");

        private readonly string _licenseInformation = Core.Localization.TranslationSingleton.Instance.Tx(
            "Lizenzinformationen:");

        private readonly string _userTitle = Core.Localization.TranslationSingleton.Instance.Tx(
            "Benutzer: ");

        private readonly string _directoryTitle = Core.Localization.TranslationSingleton.Instance.Tx(
            "Verzeichnis: ");

        private readonly string _programNameTitle = Core.Localization.TranslationSingleton.Instance.Tx(
            "Programm: ");

        private readonly string _languageTitle = Core.Localization.TranslationSingleton.Instance.Tx(
            "Sprache: ");

        private readonly string _legalNotesDialogViewTitle = Core.Localization.TranslationSingleton.Instance.Tx(
            "Lizenzen");

        private readonly string _attention = Core.Localization.TranslationSingleton.Instance.Tx(
            "Achtung: Dieses Programm ist urheberrechtlich geschützt. Unbefugte Vervielfältigung " +
            "oder unbefugter Vertrieb des Programms oder eines Teils davon, sind strafbar.");

        private readonly string _logText = Core.Localization.TranslationSingleton.Instance.Tx(
            "Log");

        private readonly string _okText = Core.Localization.TranslationSingleton.Instance.Tx(
            "Ok");

        private readonly string _legalNotesText = Core.Localization.TranslationSingleton.Instance.Tx(
            "Lizenzen");

        #endregion

        /// <summary>
        /// Builds the dialog data, shows the dialog and then returns Successful; an
        /// ArgumentNullException is thrown only for a null parameter.
        /// </summary>
        public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
        {
            if (parameter is null)
                throw new ArgumentNullException(nameof(parameter));

            var version = FileVersionInfo
                .GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            var moduleIdName = parameter.UiApplication.ActiveAddInId.GetAddInName();
            var user = parameter.UiApplication.Application.Username;
            var distribution = parameter.EnvironmentInformation.Distribution;
            // The distribution is passed as an argument to the translation, together with the #1
            // marker in the text, so the title names the current distribution.
            var pluginVersionTitle = Core.Localization.TranslationSingleton.Instance.Tx(
                "#1-Pluginversion: ",
                distribution);
            var apiPath = parameter.EnvironmentSettings.ApiPath;

            // A null or empty API path is replaced by a localized notice so that the directory row
            // is never blank.
            if (string.IsNullOrEmpty(apiPath))
                apiPath = Core.Localization.TranslationSingleton.Instance.Tx(
                    "Kein API Pfad gesetzt");

            var cultureInfo = LanguageTypeConverter.ToCultureInfo(parameter.UiApplication.Application.Language);
            // A specific culture is reduced to its parent, while a neutral culture is kept
            // unchanged. For example, de-DE becomes de and is shown as "Deutsch (German)".
            var parentCultureInfo = cultureInfo.IsNeutralCulture ? cultureInfo : cultureInfo.Parent;
            var language = $"{parentCultureInfo.NativeName} ({parentCultureInfo.EnglishName})";

            var versions = new List<TextWithTitle>();
            // The plugin version row is added only when DistributionVersion is set, so the list
            // holds three or four rows, and the plugin version comes first when present.
            if (!(parameter.EnvironmentInformation.DistributionVersion is null))
                versions.Add(new TextWithTitle(
                    pluginVersionTitle,
                    parameter.EnvironmentInformation.DistributionVersion.ToString()));

            versions.Add(new TextWithTitle(_fileVersionTitle, version.FileVersion));
            versions.Add(new TextWithTitle(_productVersionTitle, version.ProductVersion));
            // This title is used as is and is not passed through translation like the other
            // labels.
            versions.Add(new TextWithTitle(
                "Revit Version:",
                parameter.UiApplication.Application.VersionBuild));

            var licenses = new List<TextWithTitle>()
            {
                new TextWithTitle(_userTitle, user),
                new TextWithTitle(_directoryTitle, apiPath),
                new TextWithTitle(_programNameTitle, moduleIdName),
                new TextWithTitle(_languageTitle, language)
            };

            var information = _attention + Environment.NewLine + Environment.NewLine + version.LegalCopyright;

            var infoViewModel = new InfoViewModel(
                _textTitle,
                _licenseInformation,
                information);

            infoViewModel.LicenseInformations.AddRange(licenses);
            infoViewModel.VersionInformations.AddRange(versions);

            var legalNotes = LegalNoteFactory
                .Create()
                .Select(legalNote => new LegalNoteItem(legalNote.Name, legalNote.Note))
                .ToList();
            var legalNotesViewModel = new LegalNotesViewModel();
            legalNotesViewModel.Licenses.AddRange(legalNotes);
            // First() throws InvalidOperationException if LegalNoteFactory yields no notes,
            // because the first note is preselected in the legal notes view.
            legalNotesViewModel.SelectedLicense = legalNotesViewModel.Licenses.First();

            var legalNotesDialogViewModel = new LegalNotesDialogViewModel(
                legalNotesViewModel,
                _legalNotesDialogViewTitle,
                _okText);

            var viewModel = new InfoDialogViewModel(
                _textTitle,
                infoViewModel,
                legalNotesDialogViewModel)
            {
                LogText = _logText,
                LegalNotesText = _legalNotesText,
                OkText = _okText
            };

            // The result is Successful regardless of which button closes the dialog.
            InfoDialogViewFactory.ShowDialog(viewModel);
            return new ForwardedCommandResult(ResponseResult.Successful);
        }

        /// <summary>
        /// The command is available in every context, even without an open document.
        /// </summary>
        public bool IsCommandAvailable(ForwardedCommandParameter parameter)
        {
            return true;
        }
    }
}
