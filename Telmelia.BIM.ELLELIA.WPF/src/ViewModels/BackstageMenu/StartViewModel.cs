/*
 * Start tab of the backstage. It holds the recent-files list and fills it from the file settings
 * each time the tab is opened, so the list picks up files recorded since the last opening.
 * MainWindowBackstageViewModel handles the list's selection event.
 */
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.Core.Settings;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

public sealed class StartViewModel : BackstageTabViewModel
{
    private readonly FileSettings _fileSettings;
    public TranslatedText RecentFilesText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Zuletzt verwendet", 900, 673));
    public RecentFilesViewModel RecentFilesViewData { get; } = new();

    public StartViewModel(FileSettings fileSettings) : base(new TranslatedText(() => Framework.Translation.GlobalTranslation.Instance.Tx("Startseite", 900, 672)))
    {
        _fileSettings = fileSettings ?? throw new ArgumentNullException(nameof(fileSettings));
    }

    /// <summary>
    /// This is called from MainWindowBackstageViewModel.IsOpen each time the backstage opens.
    /// </summary>
    public override void OnOpenTab()
        => RecentFilesViewData.AddRecentFilesFrom(_fileSettings.RecentFiles);

    public override void OnCloseTab()
    {
        // This method is intentionally left empty because it doesn't require futher implementation
    }
}
