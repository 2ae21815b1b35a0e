/*
 * Backstage export tab. It offers a fixed list of three file formats, and choosing one builds that
 * format's settings view model through the format's factory, which also switches the export
 * command on. Running the command picks a default file name, asks for a target path in a save
 * dialog, and stops with a message if the file is locked. Otherwise the settings view model writes
 * the file and a confirmation shows the path. Closing the tab clears the selection, which drops
 * the settings and disables export again.
 */
using Microsoft.Win32;

using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

public sealed class ExportViewModel : BackstageTabViewModel
{
    private readonly ExportInformationsModel _exportInformationsModel;
    private FileExportType? _selectedFileExportType;
    private FileExportSettingsViewModel? _fileExportSettingsViewData;

    public RelayCommand ExportCommand { get; } = new();
    public TranslatedText ExportText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Exportieren", 900, 542));

    public ObservableObject<bool> IsExportEnabled { get; } = new(false);

    public ObservableCollectionRange<FileExportType> FileExportTypes { get; } = new();

    public ExportViewModel(
        ExportInformationsModel exportInformationsModel,
        UserData userData) : base(
        new TranslatedText(
            () => Framework.Translation.GlobalTranslation.Instance.Tx(
                "Exportieren",
                900,
                658
            )
        )
    )
    {
        _exportInformationsModel = exportInformationsModel ?? throw new ArgumentNullException(nameof(exportInformationsModel));
        if (userData == null)
        {
            throw new ArgumentNullException(nameof(userData));
        }

        // Each entry pairs a display name with a factory, so a settings view model is only built
        // when its format is selected. The IFC settings are the only ones that also receive the
        // user data.
        FileExportTypes.AddRange(new List<FileExportType>()
        {
            FileExportType.CreateFileExportType(
                "DXF (Drawing Interchange Format)",
                () => new DxfExportSettingsViewModel(exportInformationsModel)
                ),
            FileExportType.CreateFileExportType(
                "PDF (Portable Document Format)",
                () => new PdfExportSettingsViewModel(exportInformationsModel)
                ),
            FileExportType.CreateFileExportType(
                "IFC (Industry Foundation Classes)",
                () => new IfcExportSettingsViewModel(exportInformationsModel, userData)
                )
        });
        ExportCommand.OnExecute += OnExportCommand;
    }

    public FileExportType? SelectedFileExportType
    {
        get => _selectedFileExportType;
        set
        {
            _selectedFileExportType = value;
            // A new settings view model is built on every assignment, even when the same format is
            // chosen again, so earlier entries are discarded. A null selection yields null
            // settings.
            FileExportSettingsViewData = _selectedFileExportType?.CreateFileExportSettingsViewModel();
            OnPropertyChanged(nameof(SelectedFileExportType));
        }
    }

    public FileExportSettingsViewModel? FileExportSettingsViewData
    {
        get => _fileExportSettingsViewData;
        private set
        {
            _fileExportSettingsViewData = value;
            // The export handler reads FileExportSettingsViewData directly, so export is enabled
            // only while settings exist.
            IsExportEnabled.Value = value != null;
            OnPropertyChanged(nameof(FileExportSettingsViewData));
        }
    }

    private void OnExportCommand(object? sender, EventArgs e)
    {
        ConstructionFileController controller = _exportInformationsModel.ConstructionFileController;
        // When a file is open, its name is used without the extension, so "C:\plans\hall.ell"
        // becomes "hall". Otherwise the name comes from the elevation information.
        string fileName = controller.FileStatus != null ? Path.GetFileNameWithoutExtension(controller.FileStatus.FilePath) : _exportInformationsModel.Construction.ElevationGridPayload.ElevationInformation.GetNameOrDefault();
        string fileType = Framework.Translation.GlobalTranslation.Instance.Tx("Datei", 900, 146);

        SaveFileDialog saveFileDialog = new()
        {
            Filter = FileExportSettingsViewData.CreateFilter(fileType),
            DefaultExt = FileExportSettingsViewData.DefaultExt,
            FilterIndex = 1,
            RestoreDirectory = true,
            OverwritePrompt = true,
            FileName = fileName
        };
        bool? showDialogResult = saveFileDialog.ShowDialog();
        // A null dialog result counts as a cancel, just like false.
        if (!(showDialogResult ?? false))
        {
            return;
        }

        // The lock check runs before Export so that a file held elsewhere gets a message instead
        // of a write attempt.
        if (FileAccessHelper.IsLocked(saveFileDialog.FileName))
        {
            string messageBoxMessage = Framework.Translation.GlobalTranslation.Instance.Tx("Datei ist von einem anderen Benutzer gesperrt.", 900, 703);
            string messageBoxTitle = Framework.Translation.GlobalTranslation.Instance.Tx("Dokument wird verwendet", 900, 704);
            _ = CustomMessageBox.Show(messageBoxMessage, messageBoxTitle, false);
            return;
        }

        FileExportSettingsViewData.Export(saveFileDialog.FileName);
        _ = CustomMessageBox.Show(
            Framework.Translation.GlobalTranslation.Instance.Tx("Datei wurde gespeichert:", 900, 614) + Environment.NewLine + saveFileDialog.FileName,
            string.Empty,
            false);
    }

    public override void OnOpenTab()
    { }

    /// <summary>
    /// Reopening the backstage therefore starts with no format chosen and export disabled.
    /// </summary>
    public override void OnCloseTab()
        => SelectedFileExportType = null;
}
