/*
 * Backs the API group of the settings dialog. ApiPath and AutomaticApiLogin read and write
 * straight through to the shared EnvironmentSettings and raise change notifications. The group
 * title is the distribution from EnvironmentInformation. The folder command opens a folder browser
 * at the current path, stores a different choice and then tells the user it applies only after
 * signing in again.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Shared.MVVM;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace Telmelia.BIM.Revit.Dialogs.Settings.ViewModels;

public sealed class ApiSettingsViewModel : PartialSettingsViewModel
{
    /// <summary>
    /// Starts true, so the automatic login option shows until a caller hides it; unlike the other
    /// flags it lives only in this view model.
    /// </summary>
    private bool _automaticApiLoginVisibility = true;

    public ApiSettingsViewModel(EnvironmentSettings environmentSettings,
        EnvironmentInformation environmentInformation)
        : base(environmentSettings)
    {
        if (environmentInformation == null)
        {
            throw new ArgumentNullException(nameof(environmentInformation));
        }

        GroupTitle = environmentInformation.Distribution;
        SelectApiPathCommand = new RelayCommand(SelectApiPath);
    }

    public string PathText => TranslationSingleton.Instance.Tx("Pfad:", 1000, 39);

    public string AutomaticApiLoginText => TranslationSingleton.Instance.Tx("Automatisches An- und Abmelden", 1000, 469);

    public string ApiPath
    {
        get => EnvironmentSettings.ApiPath;
        set
        {
            EnvironmentSettings.ApiPath = value;
            OnPropertyChanged(nameof(ApiPath));
        }
    }

    public bool AutomaticApiLogin
    {
        get => EnvironmentSettings.AutomaticApiLogin;
        set
        {
            EnvironmentSettings.AutomaticApiLogin = value;
            OnPropertyChanged(nameof(AutomaticApiLogin));
        }
    }

    public bool AutomaticApiLoginVisibility
    {
        get => _automaticApiLoginVisibility;
        set
        {
            _automaticApiLoginVisibility = value;
            OnPropertyChanged(nameof(AutomaticApiLoginVisibility));
        }
    }

    public ICommand SelectApiPathCommand { get; }

    private void SelectApiPath(object sender, EventArgs e)
    {
        var dialog = new FolderBrowserDialog
        {
            SelectedPath = ApiPath
        };

        var result = dialog.ShowDialog();
        if (result != DialogResult.OK)
        {
            return;
        }

        // The comparison ignores case, so picking the same folder in other casing changes nothing
        // and shows no message; Equals is called on ApiPath, so this step expects it to be
        // non-null.
        if (ApiPath.Equals(dialog.SelectedPath, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        // Set through the property rather than EnvironmentSettings so that PropertyChanged updates
        // the bound path.
        ApiPath = dialog.SelectedPath;

        EnhancedMessageBoxViewFactory.ShowDialog(
            TranslationSingleton.Instance.Tx("Der gewählte Pfad wird erst nach erneuter Anmeldung angewendet.", 1000, 333),
            false);
    }
}
