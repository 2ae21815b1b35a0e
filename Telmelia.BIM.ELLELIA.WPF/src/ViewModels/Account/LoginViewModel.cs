/*
 * Runs a login dialog. Once the connection error handler reports no errors, it creates an
 * OdidLoginProvider, and a 5-second timer then keeps rechecking the services and refreshing the
 * error text and which controls are enabled. Login and logout run on the thread pool, but the
 * command handler blocks until they finish. Assigning CurrentUser either fills in or clears the
 * shown name, initials, email and licence state. The Start/Demo and Cancel commands close the
 * dialog by setting DialogResult, and Dispose stops the polling timer.
 */
using Telmelia.BIM.ELLELIA.Account;
using Telmelia.BIM.ELLELIA.Account.Login;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.Dialogs;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views.Browser;
using System;
using System.Threading.Tasks;
using System.Timers;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Account;

// Written for the account library's (013) user, which the enclosing Telmelia.BIM.ELLELIA.WPF.UserData would hide.
using UserData = Telmelia.BIM.ELLELIA.Account.UserData;
using UrlController = Telmelia.BIM.ELLELIA.Account.UrlController;

public sealed class LoginViewModel : NotifyingObject, IDisposable
{
    /// <summary>
    /// Set to null by Dispose; the timer callback checks for null before touching it.
    /// </summary>
    private System.Timers.Timer _urlTimerChecker;
    private OdidLoginProvider _loginProvider;
    private readonly string _manufacturerSupportUrl;
    private readonly string _endpointAdress;
    private readonly LoginInformation _loginInformation;
    private readonly ServiceConnectionErrorHandler _serviceConnectionErrorHandler;
    private UserData _currentUser;
    private string _errorText;
    private string _initials;
    private string _email;
    private string _fullName;
    private string _accountState;
    /// <summary>
    /// Starts with the signed-out texts, the same ones ResetView restores.
    /// </summary>
    private string _startSimpleAsBimButtonText = GlobalTranslation.Instance.Tx("Demo", 900, 237);
    private string _authenticationText = GlobalTranslation.Instance.Tx("Anmelden", 900, 231);

    public ObservableObject<bool?> DialogResult { get; } = new ObservableObject<bool?>();

    public ObservableObject<bool> EnableServiceConnectionElements { get; } = new ObservableObject<bool>();

    public ObservableObject<bool> ShowLogButton { get; } = new ObservableObject<bool>();

    /// <summary>
    /// Starts as true because there is no error text yet; the ErrorText setter keeps it in sync
    /// afterwards.
    /// </summary>
    public ObservableObject<bool> IsNoConnectionTextEmpty { get; } = new ObservableObject<bool>(true);

    public RelayCommand LoginUser { get; }

    public RelayCommand LogoutUser { get; }

    public RelayCommand OpenUrlButton { get; }

    public RelayCommand StartSimpleAsBim { get; }

    public RelayCommand Cancel { get; }

    public RelayCommand ShowLog { get; }

    public string ConfigFileCorruptedText
    {
        get => GlobalTranslation.Instance.Tx("Domain der Konfigurationsdatei ist fehlerhaft. Bitte kontaktieren Sie Ihren Systemgeber.", 900, 316);
    }

    public string CancelText
    {
        get => GlobalTranslation.Instance.Tx("Abbrechen", 900, 134);
    }

    public string StartText
    {
        get => GlobalTranslation.Instance.Tx("Start", 900, 871);
    }

    public string DemoText
    {
        get => GlobalTranslation.Instance.Tx("Demo", 900, 237);
    }

    public string LogoutText
    {
        get => GlobalTranslation.Instance.Tx("Abmelden", 900, 320);
    }

    public string LoginText
    {
        get => GlobalTranslation.Instance.Tx("Anmelden", 900, 231);
    }

    public string LogText
    {
        get => GlobalTranslation.Instance.Tx("Log anzeigen", 900, 872);
    }

    public string NotLicensedText
    {
        get => GlobalTranslation.Instance.Tx("Nicht Lizenziert", 900, 873);
    }

    public string LicensedText
    {
        get => GlobalTranslation.Instance.Tx("Lizenziert", 900, 874);
    }

    public string NotSignedInText
    {
        get => GlobalTranslation.Instance.Tx("Nicht angemeldet", 900, 875);
    }

    public UserData CurrentUser
    {
        get => _currentUser;
        // A null user calls ResetView to return to the signed-out state. A user switches the
        // buttons to Start and Logout and fills in the details. Initials are set only when both
        // names are non-empty, for example first name "Xa" and last name "Yb" give "XY". Otherwise
        // the previous initials stay.
        set
        {
            _currentUser = value;

            if (_currentUser == null)
            {
                ResetView();
            }
            else
            {
                StartSimpleAsBimButtonText = StartText;
                AuthenticationText = LogoutText;

                if (!string.IsNullOrEmpty(CurrentUser.FirstName) && !string.IsNullOrEmpty(CurrentUser.LastName))
                {
                    var initials = $"{CurrentUser.FirstName?.Substring(0, 1) ?? string.Empty}{CurrentUser.LastName?.Substring(0, 1) ?? string.Empty}";
                    Initials = string.IsNullOrEmpty(initials) ? null : initials;
                }

                FullName = CurrentUser.FullName ?? string.Empty;
                Email = CurrentUser.Email ?? string.Empty;
                AccountState = CurrentUser.IsActivated ? LicensedText : NotLicensedText;
            }

            OnPropertyChanged(nameof(CurrentUser));
        }
    }

    public string StartSimpleAsBimButtonText
    {
        get => _startSimpleAsBimButtonText;
        set
        {
            _startSimpleAsBimButtonText = value;
            OnPropertyChanged(nameof(StartSimpleAsBimButtonText));
        }
    }

    public string AuthenticationText
    {
        get => _authenticationText;
        set
        {
            _authenticationText = value;
            OnPropertyChanged(nameof(AuthenticationText));
        }
    }

    public string ErrorText
    {
        get => _errorText;
        set
        {
            _errorText = value;
            // Derived again on every assignment, so an empty or null ErrorText hides the
            // no-connection area.
            IsNoConnectionTextEmpty.Value = string.IsNullOrEmpty(_errorText);
            OnPropertyChanged(nameof(ErrorText));
        }
    }

    public LoginViewModel(LoginInformation loginInformation, ServiceConnectionErrorHandler serviceConnectionErrorHandler)
    {
        _loginInformation = loginInformation ?? throw new ArgumentNullException(nameof(loginInformation));
        _serviceConnectionErrorHandler = serviceConnectionErrorHandler ?? throw new ArgumentNullException(nameof(serviceConnectionErrorHandler));

        StartSimpleAsBim = new RelayCommand(ExecuteStartSimpleAsBim);
        Cancel = new RelayCommand(ExecuteCancel);
        ShowLog = new RelayCommand(ExecuteShowLog);

        // When DomainId is empty, LoginUser and LogoutUser are never created and stay null, and
        // the configuration error is shown instead.
        string domainId = loginInformation.ApplicationInfo.DomainId;
        EnableServiceConnectionElements.Value = !string.IsNullOrEmpty(domainId);

        if (EnableServiceConnectionElements.Value)
        {
            LoginUser = new RelayCommand(ExecuteLoginUser);
            LogoutUser = new RelayCommand(ExecuteLogoutUser);
        }
        else
        {
            ShowDomainError();
        }

        // Ignores both command arguments.
        OpenUrlButton = new RelayCommand((_, _) => ExecuteLaunchUrl());

        _manufacturerSupportUrl = loginInformation.CustomizationModel.Branding.ManufacturerSupportUrl;
        _endpointAdress = _loginInformation.CustomizationModel.Service.ServiceEndpoint;

        // Must run before UpdateUserInterface, because the enablement flags depend on whether a
        // provider exists. It may block while the provider is created.
        SetLoginProvider();

        UpdateUserInterface();

        // Starts at once and repeats every 5000 ms. With no synchronizing object set, Elapsed is
        // raised on a thread-pool thread.
        _urlTimerChecker = new System.Timers.Timer
        {
            Interval = 5000,
            AutoReset = true,
            Enabled = true
        };
        _urlTimerChecker.Elapsed += (_, _) => CheckAvailabilityOfServices();

        // Written straight to the field, so no change notification is raised; bindings read "not
        // signed in" on first access.
        _fullName = NotSignedInText;
    }

    private void CheckAvailabilityOfServices()
    {
        // The timer is paused during the check so that slow error checks or provider creation
        // cannot cause overlapping Elapsed calls. It is resumed afterwards unless Dispose has
        // already cleared it.
        if (_urlTimerChecker != null)
        {
            _urlTimerChecker.Enabled = false;
        }

        _serviceConnectionErrorHandler.CheckForErrors();
        SetLoginProvider();
        UpdateUserInterface();

        if (_urlTimerChecker != null)
        {
            _urlTimerChecker.Enabled = true;
        }
    }

    private void SetLoginProvider()
    {
        // A provider is created at most once here: only when there are no connection errors and
        // none exists yet. The call blocks on task.Result.
        if (!_serviceConnectionErrorHandler.HasNoConnectionErrors() || _loginProvider != null)
        {
            return;
        }

        var task = OdidLoginProvider.CreateLoginProvider(_endpointAdress, _loginInformation.ApplicationInfo, _serviceConnectionErrorHandler, EmbeddedBrowser.CreateLoginBrowser());
        _loginProvider = task.Result;
    }

    private void UpdateUserInterface()
    {
        var noConnectionErrors = _serviceConnectionErrorHandler.HasNoConnectionErrors();
        // Overwrites ErrorText first and then appends the domain message, so on each refresh the
        // domain error appears once after the prioritized text.
        ErrorText = _serviceConnectionErrorHandler.CreatePrioritizedErrorText();
        if (string.IsNullOrEmpty(_loginInformation.ApplicationInfo.DomainId))
        {
            ShowDomainError();
        }

        // These two flags are always opposites. The log button shows whenever there are connection
        // errors or no provider exists, and this replaces the domain-based value set in the
        // constructor.
        ShowLogButton.Value = !noConnectionErrors || _loginProvider == null;
        EnableServiceConnectionElements.Value = noConnectionErrors && _loginProvider != null;
    }

    private void ExecuteShowLog(object parameter, EventArgs arguments)
    {
        LogViewerDialogViewFactory.ShowDialog(LoggerSingleton.Instance);
    }

    private void ExecuteStartSimpleAsBim(object parameter, EventArgs arguments)
    {
        // True means continue (Start or Demo).
        DialogResult.Value = true;
    }

    private void ExecuteCancel(object parameter, EventArgs arguments)
    {
        // False means the dialog was cancelled.
        DialogResult.Value = false;
    }

    public string Initials
    {
        get => _initials;
        set
        {
            _initials = value;
            OnPropertyChanged(nameof(Initials));
        }
    }

    public string Email
    {
        get => _email;
        set
        {
            _email = value;
            OnPropertyChanged(nameof(Email));
        }
    }

    public string FullName
    {
        get => _fullName;
        set
        {
            _fullName = value;
            OnPropertyChanged(nameof(FullName));
        }
    }

    public string AccountState
    {
        get => _accountState;
        set
        {
            _accountState = value;
            OnPropertyChanged(nameof(AccountState));
        }
    }

    private void ExecuteLaunchUrl()
    {
        // On failure, the message box shows the invalid URL appended to the error text.
        if (!UrlController.TryOpenUrl(_manufacturerSupportUrl))
        {
            CustomMessageBox.Show(UrlController.InvalidUrlText + _manufacturerSupportUrl, UrlController.InvalidUrlCaptionText, false);
        }
    }

    private void ExecuteLogoutUser(object parameter, EventArgs arguments)
    {
        // Runs the logout on the thread pool and waits for it to finish before continuing.
        Task.Run(async () => await _loginProvider.Logout().ConfigureAwait(false)).GetAwaiter().GetResult();

        // Creates a new provider to replace the logged-out one, so a later login does not reuse
        // it. Setting CurrentUser to null then resets the view.
        var task = OdidLoginProvider.CreateLoginProvider(_endpointAdress, _loginInformation.ApplicationInfo, _serviceConnectionErrorHandler, EmbeddedBrowser.CreateLoginBrowser());
        _loginProvider = task.Result;
        CurrentUser = null;
    }

    private void ExecuteLoginUser(object parameter, EventArgs arguments)
    {
        // The command handler blocks until the asynchronous login finishes, and all property
        // updates happen on a thread-pool thread.
        Task.Run(async () =>
        {
            var currentUser = await _loginProvider.Login().ConfigureAwait(false);

            if (currentUser == null)
            {
                // A null user sets an error only when the handler confirms that the login failed;
                // otherwise the current text is left as it is.
                if (_serviceConnectionErrorHandler.LoginFailed())
                {
                    ErrorText = _serviceConnectionErrorHandler.LoginFailedText;
                }
            }
            else
            {
                // The CurrentUser setter has already filled the details. The lines below set
                // FullName and Initials again, but only when FirstName and then LastName are
                // non-empty.
                CurrentUser = currentUser;

                if (!string.IsNullOrEmpty(CurrentUser.FirstName))
                {
                    FullName = CurrentUser.FullName;

                    if (!string.IsNullOrEmpty(CurrentUser.LastName))
                    {
                        Initials = CurrentUser.FirstName.Substring(0, 1) + CurrentUser.LastName.Substring(0, 1);
                    }
                }

                // After a successful login, the stored errors are cleared and the shown error text
                // is emptied.
                _serviceConnectionErrorHandler.ResetErrors();
                Email = CurrentUser.Email;
                ErrorText = string.Empty;
            }
        }).GetAwaiter().GetResult();
    }

    private void ShowDomainError()
    {
        // Appends rather than replaces, so the message follows any error text already set.
        ErrorText += ConfigFileCorruptedText;
    }

    private void ResetView()
    {
        // Restores every signed-out default, including clearing ErrorText.
        StartSimpleAsBimButtonText = DemoText;
        AuthenticationText = LoginText;
        Initials = null;
        FullName = NotSignedInText;
        Email = string.Empty;
        AccountState = string.Empty;
        ErrorText = string.Empty;
    }

    public void Dispose()
    {
        // Clears the field after disposing so that a timer callback still running sees null and
        // does not re-enable the timer.
        _urlTimerChecker?.Dispose();
        _urlTimerChecker = null;
    }
}
