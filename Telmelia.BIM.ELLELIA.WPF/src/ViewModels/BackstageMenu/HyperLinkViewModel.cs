/*
 * Holds the manufacturer's homepage and support URLs taken from the branding, and opens whichever
 * URL the view passes as the command parameter. If the URL cannot be opened, a message box shows
 * it instead.
 */
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

public sealed class HyperLinkViewModel
{
    public HyperLinkViewModel(BrandingModel branding)
    {
        if (branding == null)
        {
            throw new ArgumentNullException(nameof(branding));
        }

        ManufacturerSupportUrl = branding.ManufacturerSupportUrl;
        ManufacturerUrl = branding.ManufacturerHomepageUrl;
        // The command parameter is expected to be an ExecuteRelayCommandEventArgs whose Parameter
        // is the URL to open.
        SelectButton = new RelayCommand((_, args) => ExecuteOpenUrl(((ExecuteRelayCommandEventArgs)args).Parameter.ToString()));
    }

    public string ManufacturerUrl { get; }
    public string ManufacturerSupportUrl { get; }
    public RelayCommand SelectButton { get; }

    private void ExecuteOpenUrl(string url)
    {
        // On failure the message is the invalid-URL text followed directly by the URL.
        if (!UrlController.TryOpenUrl(url))
        {
            _ = CustomMessageBox.Show($"{UrlController.InvalidUrlText}{url}", UrlController.InvalidUrlCaptionText, false);
        }
    }
}
