/*
 * Saves and opens construction files through file dialogs and tracks the current file in
 * FileStatus. It keeps a most-recent-first list of at most 12 paths in the user settings. Every
 * save first asks the OnTryValidateFile handler. Both writing and reading end in
 * TryCommunicateChange, which sets the new status, raises OnSavedFile or OnOpenedFile, and lets
 * the handler reject the file. Opening first offers to save unsaved changes through
 * TrySaveChangedFile, and only a null answer there stops the open.
 */
using Microsoft.Win32;

using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.Exchange.DataContainer;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

public sealed class ConstructionFileController
{
    private readonly Construction _construction;
    private readonly CrossSectionLineContainer _crossSectionLineContainer;
    private readonly StartupInformations _startupInformations;

    /// <summary>
    /// Null while no file path is known; it is set by the constructor, by a save or open the
    /// handler accepts, and cleared by ResetFileStatus.
    /// </summary>
    public FileStatus? FileStatus { get; private set; }

    public event Action<ConstructionFileControllerArgument>? OnSavedFile;
    public event Action<ConstructionFileControllerArgument>? OnOpenedFile;
    /// <summary>
    /// A save goes ahead only when a subscriber returns true; with no subscriber the invocation
    /// yields null and every save returns null.
    /// </summary>
    public event Func<bool>? OnTryValidateFile;

    public ConstructionFileController(Construction construction, CrossSectionLineContainer crossSectionLineContainer, StartupInformations startupInformations, string? originFilePath)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _crossSectionLineContainer = crossSectionLineContainer ?? throw new ArgumentNullException(nameof(crossSectionLineContainer));
        _startupInformations = startupInformations ?? throw new ArgumentNullException(nameof(startupInformations));

        // File.Exists is false for a null path, so a null or missing origin path leaves FileStatus
        // null and the recent files untouched.
        if (!File.Exists(originFilePath))
            return;

        FileStatus = new FileStatus(originFilePath);
        AddRecentFile(originFilePath);
    }

    public void ResetFileStatus()
    {
        FileStatus = null;
    }

    /// <summary>
    /// Returns null when validation fails. Returns false when the dialog is cancelled, the target
    /// is locked, or the handler rejects the file. Returns true once the file is saved and
    /// accepted.
    /// </summary>
    public bool? TrySaveFile()
    {
        if (OnTryValidateFile?.Invoke() != true)
            return null;

        string filename;
        // The current path is reused only while that file still exists; otherwise the user picks a
        // path, starting from the name GetRecentFileName suggests.
        if (this.FileStatus != null && File.Exists(this.FileStatus.FilePath))
            filename = this.FileStatus.FilePath;
        else
        {
            if (!SaveFileDialog(out filename, GetRecentFileName()))
                return false;
        }

        return TrySaveFileByFilename(filename);
    }

    /// <summary>
    /// Always shows the dialog, even when a current file is known.
    /// </summary>
    public bool? TrySaveFileAs()
    {
        if (OnTryValidateFile?.Invoke() != true)
            return null;

        if (!SaveFileDialog(out var filename, GetRecentFileName()))
            return false;

        return TrySaveFileByFilename(filename);
    }

    /**
     * Rückgabewert nutzt Nullable<bool> aus großen Gründen.
     * true = Datei wurde gespeichert
     * false = User hat im Dialog abgelehnt
     *
     * null = User hat im Dialog abgebrochen
     * null = User hat mit ja geantwortet, aber ein Validationsproblem entstanden und der User hat im Save-Dialog abgebrochen
     */
    public bool? TrySaveChangedFile()
    {
        // With no FileStatus the comparison yields null rather than false, so a construction that
        // was never saved is always offered saving.
        if (this.FileStatus?.Changed == false)
            return false;

        var programName = _startupInformations.CustomizationModel.Branding.ProgramName;
        var constructionName = _construction.ElevationGridPayload.ElevationInformation.GetNameOrDefault();
        var result = CustomMessageBox.ShowSaveChoice(programName, constructionName);
        if (result == true)
            return TrySaveFile();

        return result;
    }

    /**
     * Datei kann erst wenn der vorhandende Inhalt abgespeichert wurde oder Benutzer explizit ok gesagt hat, durchgeführt werden
     * True = Datei wurde geöffnet
     * False = File konnte grundsätzlich nicht geladen werden / ein interner Fehler ist aufgetreten
     */
    public bool? TrySaveChangedAndOpen(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException(nameof(filename));

        // Both false results (nothing changed, or saving declined or failed) still go on to open;
        // only null stops it.
        var result = TrySaveChangedFile();
        if (result == null)
            return null;

        return TryOpenFileByFilename(filename);
    }

    public bool? TrySaveChangedAndOpen()
    {
        var result = TrySaveChangedFile();
        if (result == null)
            return null;

        // Cancelling the open dialog returns false after the save question has already been
        // answered.
        if (!OpenFileDialog(out var filename))
            return false;

        return TryOpenFileByFilename(filename);
    }

    public bool? TryOpenFileByFilename(string filename)
    {
        if (filename == null)
            throw new ArgumentNullException(nameof(filename));

        // On a failed read the user sees an error, and FileStatus and the recent files stay as
        // they were.
        if (!SimpleAsBimFileReader.TryImportFromFile(filename, out var fileInformation))
        {
            CustomMessageBox.ShowImportErrorMessage(filename);
            return false;
        }

        return TryCommunicateChange(OnOpenedFile, filename, fileInformation);
    }

    private bool TrySaveFileByFilename(string filename)
    {
        // A locked target returns false before anything is written, leaving the status unchanged.
        if (FileAccessHelper.IsLocked(filename))
            return false;

        var fileInformation = SimpleAsBimFileWriter.ExportToFile(filename, _construction,
            _crossSectionLineContainer, _startupInformations.CustomizationModel, _startupInformations.UserSettings);

        return TryCommunicateChange(OnSavedFile, filename, fileInformation);
    }

    /// <summary>
    /// Returns false only when the handler called RejectFileEntry on the argument.
    /// </summary>
    private bool TryCommunicateChange(Action<ConstructionFileControllerArgument>? callback, string filename, SimpleAsBimFileInformation fileInformation)
    {
        var argument = new ConstructionFileControllerArgument(filename, fileInformation);
        // The recent-files list and file status change only after the file was written or read.
        // The handler already sees the new file status; if it rejects the entry, the previous
        // status comes back and the path is not added to the recent files.
        var previousFileStatus = FileStatus;
        FileStatus = new FileStatus(filename);

        callback?.Invoke(argument);
        if (argument.IsFileEntryRejected)
        {
            FileStatus = previousFileStatus;
            return false;
        }

        AddRecentFile(filename);
        return true;
    }

    /// <summary>
    /// A known file keeps its own name. Otherwise the construction name is split on invalid file
    /// name characters and rejoined with underscores, so "A/B:C" becomes "A_B_C".
    /// </summary>
    public string GetRecentFileName()
    {
        var filename = this.FileStatus?.FilePath;
        if (filename != null)
            return Path.GetFileName(filename);

        var constructionName = _construction.ElevationGridPayload.ElevationInformation.GetNameOrDefault();
        return string.Join("_", constructionName.Split(Path.GetInvalidFileNameChars()));
    }

    private void AddRecentFile(string filename)
    {
        var fileSettings = _startupInformations.UserSettings.FileSettings;
        // Removing equal entries first keeps each file listed once, at the top. Paths count as
        // equal after resolving to full paths and ignoring case.
        fileSettings.RecentFiles.RemoveAll(recentFile => IsPathEqual(recentFile, filename));
        fileSettings.RecentFiles.Insert(0, filename);

        // Trimming from the end drops the oldest entries until 12 remain.
        while (fileSettings.RecentFiles.Count > 12)
        {
            fileSettings.RecentFiles.RemoveAt(fileSettings.RecentFiles.Count - 1);
        }
    }

    /// <summary>
    /// OverwritePrompt makes the dialog ask before an existing file is replaced.
    /// </summary>
    public static bool SaveFileDialog(out string? filename, string suggestion = "")
    {
        var fileDialog = new SaveFileDialog
        {
            OverwritePrompt = true,
            DefaultExt = SimpleAsBimFileInformation.SimpleAsBimFileExtension,
            Filter = SimpleAsBimFileInformation.SimpleAsBimFileFilter
        };

        return HandleFileDialog(fileDialog, out filename, suggestion);
    }

    public static bool OpenFileDialog(out string? filename, string suggestion = "")
    {
        var fileDialog = new OpenFileDialog
        {
            Multiselect = false,
            DefaultExt = SimpleAsBimFileInformation.SimpleAsBimFileExtension,
            Filter = SimpleAsBimFileInformation.SimpleAsBimFileFilter
        };

        return HandleFileDialog(fileDialog, out filename, suggestion);
    }

    /// <summary>
    /// The suggestion is applied only when non-empty. A dialog that is cancelled or closed
    /// (ShowDialog false or null) returns false with a null file name.
    /// </summary>
    private static bool HandleFileDialog(FileDialog fileDialog, out string? filename, string suggestion)
    {
        if (!string.IsNullOrEmpty(suggestion))
            fileDialog.FileName = suggestion;

        if (fileDialog.ShowDialog() != true)
        {
            filename = default;
            return false;
        }

        filename = fileDialog.FileName;
        return true;
    }

    private static bool IsPathEqual(string pathA, string pathB)
    {
        // GetFullPath resolves relative paths against the current directory, so a relative entry
        // and its absolute form compare equal.
        return Path.GetFullPath(pathA).Equals(Path.GetFullPath(pathB), StringComparison.InvariantCultureIgnoreCase);
    }
}

/// <summary>
/// Passed to the OnSavedFile and OnOpenedFile handlers; a handler calls RejectFileEntry to restore
/// the previous file status and keep the path out of the recent files.
/// </summary>
public sealed class ConstructionFileControllerArgument
{
    public ConstructionFileControllerArgument(string filename, SimpleAsBimFileInformation simpleAsBimFileInformation)
    {
        Filename = filename ?? throw new ArgumentNullException(nameof(filename));
        SimpleAsBimFileInformation = simpleAsBimFileInformation ?? throw new ArgumentNullException(nameof(simpleAsBimFileInformation));
    }

    public string Filename { get; }
    public SimpleAsBimFileInformation SimpleAsBimFileInformation { get; }

    public bool IsFileEntryRejected { get; private set; }

    public bool RejectFileEntry()
    {
        // The assignment expression makes this return true on every call.
        return IsFileEntryRejected = true;
    }
}
