using System.Diagnostics;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
using Telmelia.BIM.Shared;
using Telmelia.BIM.Shared.Translations;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

public sealed class InfoViewModel : BackstageTabViewModel
{
    public TranslatedText ManufacturerUrlText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Hersteller-Webseite: ", 900, 877));
    public TranslatedText ManufacturerSupportUrlText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Hersteller-Hilfeseite: ", 900, 878));
    public TranslatedText FileVersionText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Dateiversion: ", 900, 490));
    public TranslatedText ProductVersionText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Produktversion: ", 900, 491));
    public TranslatedText PackageVersionText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Paketversion: ", 900, 879));
    public TranslatedText LicenseInformationText { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Lizenzinformationen: ", 900, 492));
    public TranslatedText ThirdPartyLicenseInformation { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Lizenzen von Drittanbietern", 900, 669));
    public TranslatedText Attention { get; } = new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Achtung: Dieses Programm ist urheberrechtlich geschützt. Unbefugte Vervielfältigung oder unbefugter Vertrieb des Programms oder eines Teils davon, sind strafbar.", 900, 493));

    public RelayCommand ThirdPartyLicenseClicked { get; } = new();

    /// <summary>
    /// Both reference arguments must be non-null. The licensing type is an enum and is not checked.
    /// </summary>
    public InfoViewModel(CustomizationModel customizationModel, FileVersionInfo fileVersionInfo, LicensingType licensingType) : base(new TranslatedText(() => Framework.Translation.GlobalTranslation.Instance.Tx("Info", 900, 486)))
    {
        if (customizationModel == null)
        {
            throw new ArgumentNullException(nameof(customizationModel));
        }

        if (fileVersionInfo == null)
        {
            throw new ArgumentNullException(nameof(fileVersionInfo));
        }

        ProgramName = customizationModel.Branding.ProgramName;
        FileVersion = fileVersionInfo.FileVersion;
        ProductVersion = fileVersionInfo.ProductVersion;
        PackageVersion = customizationModel.Program.HostVersion;
        Copyright = fileVersionInfo.LegalCopyright;
        // The handler discards the sender and arguments, so any execution opens the license
        // window.
        ThirdPartyLicenseClicked.OnExecute += (_, _) => ShowThirdPartyLicenseInformation();

        // The link view model shares the same branding that supplies ProgramName.
        HyperLinkViewData = new HyperLinkViewModel(customizationModel.Branding);

        // Only LicensingType.Unregistered shows the unregistered text. Every other value shows the
        // registered text.
        LicenseInformation = licensingType == LicensingType.Unregistered ? new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Unregistriert", 900, 487)) : new(() => Framework.Translation.GlobalTranslation.Instance.Tx("Registriert", 900, 488));
    }

    public HyperLinkViewModel HyperLinkViewData { get; }

    public string ProgramName { get; }
    public string FileVersion { get; }
    public string ProductVersion { get; }
    public string PackageVersion { get; }
    public string Copyright { get; }
    public TranslatedText LicenseInformation { get; }

    /// <summary>
    /// A new view model and window are built on every click, and ShowDialog blocks until the window
    /// is closed.
    /// </summary>
    private void ShowThirdPartyLicenseInformation()
    {
        ThirdPartyLicenseInformationViewModel viewModel = new();
        ThirdPartyLicenseInformationView window = new()
        {
            DataContext = viewModel
        };
        _ = window.ShowDialog();
    }

    public override void OnOpenTab()
    {
        // This method is intentionally left empty because it doesn't require futher implementation
    }

    public override void OnCloseTab()
    {
        // This method is intentionally left empty because it doesn't require futher implementation
    }
}
