/*
 * A choice in a file format list: a header text plus an optional factory that builds the settings
 * view model for that format. The public factory requires both. The empty variant has a translated
 * placeholder header and no factory, so CreateFileExportSettingsViewModel returns null for it.
 */
using System;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class FileExportType
    {
        /// <summary>
        /// Null only for the empty placeholder. Even when it is set, the factory itself may return
        /// null.
        /// </summary>
        private readonly Func<FileExportSettingsViewModel?>? _createFileExportSettingsViewModel;

        public static FileExportType CreateFileExportType(string header, Func<FileExportSettingsViewModel?> createFileExportSettingsViewModel)
        {
            if (header is null)
            {
                throw new ArgumentNullException(nameof(header));
            }

            if (createFileExportSettingsViewModel is null)
            {
                throw new ArgumentNullException(nameof(createFileExportSettingsViewModel));
            }

            return new FileExportType(header, createFileExportSettingsViewModel);
        }

        public static FileExportType CreateEmptyFileExportType()
        {
            return new FileExportType(GlobalTranslation.Instance.Tx("<Wählen Sie ein Dateiformat>", 900, 525), null);
        }

        /// <summary>
        /// Private, so instances come only from the two factories; those decide whether a null
        /// factory is allowed.
        /// </summary>
        private FileExportType(string header, 
            Func<FileExportSettingsViewModel?>? createFileExportSettingsViewModel)
        {
            Header = header;
            _createFileExportSettingsViewModel = createFileExportSettingsViewModel;
        }

        public string Header { get; }

        /// <summary>
        /// Invokes the factory on every call; nothing is cached here.
        /// </summary>
        public FileExportSettingsViewModel? CreateFileExportSettingsViewModel()
        {
            return _createFileExportSettingsViewModel?.Invoke();
        }
    }
}
