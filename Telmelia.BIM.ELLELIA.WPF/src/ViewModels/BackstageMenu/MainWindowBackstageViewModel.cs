/*
 * Root view model of the main window's backstage. It builds the start, export, info and settings
 * tabs from the construction, the cross-section lines, the startup information and the file
 * controller. It also wires the open, save and save-as actions to that controller. Changing IsOpen
 * notifies the view and then calls every tab's open or close hook, so tabs refresh on opening and
 * reset on closing.
 */
using Telmelia.BIM.Shared;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using System.Diagnostics;
using System.Reflection;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

public sealed class MainWindowBackstageViewModel : NotifyingObject
{
    private bool _isOpen;

    public bool IsOpen
    {
        get => _isOpen;
        set
        {
            // This guard keeps repeated sets from firing notifications or tab hooks again. Setting
            // true twice calls OnOpenTab only once.
            if (value == _isOpen)
            {
                return;
            }

            _isOpen = value;
            OnPropertyChanged(nameof(IsOpen));
            // The hooks run after the field and the notification are updated, in GetTabs order. On
            // open the start tab reloads its recent files. On close the export tab clears its
            // selection.
            foreach (BackstageTabViewModel tab in GetTabs())
            {
                if (_isOpen)
                {
                    tab.OnOpenTab();
                }
                else
                {
                    tab.OnCloseTab();
                }
            }
        }
    }

    public StartViewModel StartPageViewData { get; }
    public ExportViewModel ExportViewData { get; }
    public InfoViewModel InfoViewData { get; }
    public SettingsViewModel SettingsViewData { get; }

    /// <summary>
    /// Fixed tab order: start, export, info, settings.
    /// </summary>
    private IEnumerable<BackstageTabViewModel> GetTabs()
    {
        yield return StartPageViewData;
        yield return ExportViewData;
        yield return InfoViewData;
        yield return SettingsViewData;
    }

    public BackstageActionViewModel NewViewData { get; } = new(new TranslatedText(() => Framework.Translation.GlobalTranslation.Instance.Tx("Neu", 900, 719)));

    public BackstageActionViewModel OpenViewData { get; } = new(new TranslatedText(() => Framework.Translation.GlobalTranslation.Instance.Tx("Öffnen", 900, 655)));

    public BackstageActionViewModel SaveViewData { get; } = new(new TranslatedText(() => Framework.Translation.GlobalTranslation.Instance.Tx("Speichern", 900, 656)));

    public BackstageActionViewModel SaveAsViewData { get; } = new(new TranslatedText(() => Framework.Translation.GlobalTranslation.Instance.Tx("Speichern unter", 900, 657)));

    public MainWindowBackstageViewModel(Construction construction, CrossSectionLineContainer crossSectionLineContainer, StartupInformations startupInformations, ConstructionFileController constructionFileController)
    {
        if (construction == null)
        {
            throw new ArgumentNullException(nameof(construction));
        }

        if (crossSectionLineContainer == null)
        {
            throw new ArgumentNullException(nameof(crossSectionLineContainer));
        }

        if (startupInformations == null)
        {
            throw new ArgumentNullException(nameof(startupInformations));
        }

        if (constructionFileController == null)
        {
            throw new ArgumentNullException(nameof(constructionFileController));
        }

        // Picking a recent file entry routes through the controller, which may save pending
        // changes before opening it.
        StartPageViewData = new(startupInformations.UserSettings.FileSettings);
        StartPageViewData.RecentFilesViewData.OnSelectedFileEntry += (_, arguments) => constructionFileController.TrySaveChangedAndOpen(arguments);

        // The export tab receives everything it needs, including the file controller, bundled in
        // one ExportInformationsModel.
        ExportInformationsModel exportInformations = new(construction, crossSectionLineContainer, startupInformations.UserSettings, constructionFileController, startupInformations.CustomizationModel);
        ExportViewData = new(exportInformations, startupInformations.LoginData.UserData);

        // Version details are read from the file of the executing assembly.
        FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        LicensingType licensingType = startupInformations.LoginData.LicensingType;
        InfoViewData = new(startupInformations.CustomizationModel, fileVersionInfo, licensingType);

        SettingsViewData = new(startupInformations.UserSettings);

        // The handlers ignore their arguments, so each click just forwards to the controller.
        OpenViewData.Clicked.OnExecute += (_, _) => constructionFileController.TrySaveChangedAndOpen();
        SaveViewData.Clicked.OnExecute += (_, _) => constructionFileController.TrySaveFile();
        SaveAsViewData.Clicked.OnExecute += (_, _) => constructionFileController.TrySaveFileAs();
    }
}
