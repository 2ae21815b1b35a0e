/*
 * Shows read-only account and product details in a backstage tab. The constructor copies the
 * username and email from the login's UserData (both null when there is no UserData), along with
 * the domain name and manufacturer from the customization settings. It treats Commercial or
 * Academic licensing as logged in. The labels are TranslatedText wrappers built from translation
 * lambdas, and the tab's open and close hooks do nothing.
 */
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Account.Login;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.Shared.MVVM;
using System;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.BackstageMenu;

// Written for the account library's (013) login, which the enclosing Telmelia.BIM.ELLELIA.WPF types would hide.
using LoginData = Telmelia.BIM.ELLELIA.Account.Login.LoginData;
using LicensingType = Telmelia.BIM.ELLELIA.Account.Login.LicensingType;
public sealed class AccountViewModel : BackstageTabViewModel
{
    /// <summary>
    /// Each label wraps a lambda, so the translation is looked up by the wrapper rather than fixed
    /// at construction.
    /// </summary>
    public TranslatedText UsernameText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Benutzername: ", 900, 726));
    public TranslatedText UserInformationText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Benutzerinformationen", 900, 666));
    public TranslatedText EmailAddressText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("E-Mail-Adresse: ", 900, 876));
    public TranslatedText ManufacturerText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Hersteller: ", 900, 727));
    public TranslatedText DomainText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Domain: ", 900, 729));
    public TranslatedText ProductInformationText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Produktinformationen", 900, 667));

    public TranslatedText LogoutText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("Abmelden", 900, 320));

    public CustomizationModel CustomizationModel { get; }
    public LoginData LoginData { get; }

    public string User { get; }
    public string Manufacturer { get; }
    public string Domain { get; }
    public string EmailAddress { get; }

    public bool IsAccountLoggedIn { get; }

    public RelayCommand LogoutButton { get; } = new RelayCommand();
    public AccountViewModel(CustomizationModel customizationModel, LoginData loginData)
        : base(new TranslatedText(() => GlobalTranslation.Instance.Tx("Konto", 900, 660)))
    {
        CustomizationModel = customizationModel ?? throw new ArgumentNullException(nameof(customizationModel));
        LoginData = loginData ?? throw new ArgumentNullException(nameof(loginData));

        // The null-conditional leaves User null when the login has no UserData, and EmailAddress
        // below follows the same rule.
        User = loginData.UserData?.PreferredUsername;
        Domain = customizationModel.Service.Domain.Name;
        Manufacturer = customizationModel.Branding.Manufacturer;

        // Commercial or Academic gives true; any other licensing type gives false.
        IsAccountLoggedIn = loginData.LicensingType is LicensingType.Commercial or LicensingType.Academic;

        EmailAddress = loginData.UserData?.Email;
    }

    public override void OnOpenTab()
    { }

    public override void OnCloseTab()
    { }
}
