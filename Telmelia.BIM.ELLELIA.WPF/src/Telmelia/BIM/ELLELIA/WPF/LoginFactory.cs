/*
 * Decides whether an application update is offered and then how the user gets logged in.
 * TryRetrieveLogin first rebuilds a user from stored AccountSettings values. When a stored refresh
 * token unprotects and the shared ServiceConnectionErrorHandler reports no connection errors, it
 * replaces that user with the result of a background login. A user that is missing or not
 * activated leads to the login dialog, whose outcome becomes the LoginData. Update asks the
 * service for its latest version and shows the update dialog only for a newer one.
 */
using Telmelia.BIM.ELLELIA.Account;
using Telmelia.BIM.ELLELIA.Account.Login;
using Telmelia.BIM.ELLELIA.Account.ServiceModel;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Account;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views.Account;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views.Browser;
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Windows.MVVM;
using ServiceConnectionErrorHandler = Telmelia.BIM.ELLELIA.Account.ServiceConnectionErrorHandler;

namespace Telmelia.BIM.ELLELIA.WPF
{
    public sealed class LoginFactory
    {
        /// <summary>
        /// One handler instance is passed to the login provider and both view models, and its
        /// HasNoConnectionErrors result decides whether a background login is tried.
        /// </summary>
        private readonly ServiceConnectionErrorHandler _serviceConnectionErrorHandler;

        public LoginFactory(ServiceConnectionErrorHandler serviceConnectionErrorHandler)
        {
            _serviceConnectionErrorHandler = serviceConnectionErrorHandler ?? throw new ArgumentNullException(nameof(serviceConnectionErrorHandler));
        }

        /// <summary>
        /// Returns null at the first missing piece: any of the three protected settings empty, any
        /// of them unprotecting to an empty string, or an offline period that has run out. Example:
        /// a last work time ten days ago with MaxOfflineDays of 7 gives a limit three days ago,
        /// earlier than now, so null is returned; with MaxOfflineDays of 14 the user is rebuilt.
        /// </summary>
        private Account.UserData GetOfflineUser(LoginInformation loginInformation, AccountSettings accountSettings)
        {
            if(loginInformation == null)
            {
                throw new ArgumentNullException(nameof(loginInformation));
            }

            if(accountSettings == null)
            {
                throw new ArgumentNullException(nameof(accountSettings));
            }

            if(string.IsNullOrEmpty(accountSettings.LastWorkDateTime) || string.IsNullOrEmpty(accountSettings.RefreshToken)
               || string.IsNullOrEmpty(accountSettings.IsActivated))
            {
                return null;
            }

            var protectedDataWrapper = new ProtectedDataWrapper(DataProtectionScope.CurrentUser);

            var lastWorkDateTime = protectedDataWrapper.Unprotect(accountSettings.LastWorkDateTime);
            if(string.IsNullOrEmpty(lastWorkDateTime))
            {
                return null;
            }

            // The stored time is parsed with the invariant culture, so it must have been written
            // in an invariant format; a malformed value throws FormatException instead of
            // returning null.
            var lastWorkTime = DateTime.Parse(lastWorkDateTime, CultureInfo.InvariantCulture);
            if(lastWorkTime.AddDays(loginInformation.MaxOfflineDays) < DateTime.Now)
            {
                return null;
            }

            var token = protectedDataWrapper.Unprotect(accountSettings.RefreshToken);
            if(string.IsNullOrEmpty(token))
            {
                return null;
            }

            var licenseStateString = protectedDataWrapper.Unprotect(accountSettings.IsActivated);
            if(string.IsNullOrEmpty(licenseStateString))
            {
                return null;
            }

            // bool.Parse accepts only "True" or "False", ignoring case, and throws otherwise; the
            // value becomes the activation flag that TryRetrieveLogin checks.
            var licenseState = bool.Parse(licenseStateString);

            // Empty Guids are used, and the profile fields are read directly from the settings
            // without unprotecting; only the token, time and activation flag come from protected
            // values.
            var user = new Account.UserData(Guid.Empty, Guid.Empty, token, accountSettings.Username,
                                       accountSettings.Fullname, accountSettings.Firstname,
                                       accountSettings.Lastname, accountSettings.Email, false, lastWorkTime, licenseState,
                                       string.Empty, string.Empty);
            return user;
        }

        /// <summary>
        /// Returns true directly only when the final user is activated; otherwise the result is
        /// whatever the login dialog returns. When a background login runs, its result replaces the
        /// offline user even if it is null, which then forces the dialog.
        /// </summary>
        public bool TryRetrieveLogin(LoginInformation loginInformation, AccountSettings accountSettings, out Account.Login.LoginData loginData)
        {
            if(loginInformation == null)
            {
                throw new ArgumentNullException(nameof(loginInformation));
            }

            if(accountSettings == null)
            {
                throw new ArgumentNullException(nameof(accountSettings));
            }

            var user = GetOfflineUser(loginInformation, accountSettings);

            var serviceManufacturerUrl = loginInformation.CustomizationModel.Service.ServiceEndpoint;

            if(!string.IsNullOrEmpty(accountSettings.RefreshToken))
            {
                var protectedDataWrapper = new ProtectedDataWrapper(DataProtectionScope.CurrentUser);
                var refreshToken = protectedDataWrapper.Unprotect(accountSettings.RefreshToken);
                if(!string.IsNullOrEmpty(refreshToken) && _serviceConnectionErrorHandler.HasNoConnectionErrors())
                {
                    // Blocks on .Result until the provider is created; a null provider leaves the
                    // offline user in place.
                    var loginProvider = OdidLoginProvider.CreateLoginProvider(serviceManufacturerUrl, loginInformation.ApplicationInfo, _serviceConnectionErrorHandler, EmbeddedBrowser.CreateLoginBrowser()).Result;
                    if(loginProvider is not null)
                    {
                        user = ExecuteBackgroundLogin(loginProvider, refreshToken);
                    }
                }
            }

            var service = new UpdateServiceBridge(serviceManufacturerUrl, loginInformation.ApplicationInfo);

            var check = user != null && user.IsActivated;
            if(!check)
            {
                return ShowLoginView(loginInformation, user, service, out loginData);
            }

            // An activated user skips the dialog and gets LicensingType.RequiresTrial.
            loginData = new Account.Login.LoginData(service, user, loginInformation, Account.Login.LicensingType.RequiresTrial);
            return true;
        }

        /// <summary>
        /// Prefills the modal login dialog with any offline or background user, then maps the final
        /// CurrentUser to a licensing type: none gives Unlicensed, activated gives RequiresTrial,
        /// not activated gives Trial. The returned bool is the dialog's own result, independent of
        /// which user ends up in loginData.
        /// </summary>
        private bool ShowLoginView(LoginInformation loginInformation, Account.UserData userData, UpdateServiceBridge serviceBridge,
                                   out Account.Login.LoginData loginData)
        {
            using(var viewModel = new LoginViewModel(loginInformation, _serviceConnectionErrorHandler))
            {
                if(userData != null)
                {
                    viewModel.CurrentUser = userData;
                }

                var loginSuccessful = ViewFactory.Show<MVVM.Views.Account.LoginView>(viewModel, false);
                if(viewModel.CurrentUser == null)
                {
                    //otherwise might cause errors
                    var anonymousUser = new Account.UserData(Guid.Empty, Guid.Empty, string.Empty, string.Empty, string.Empty,
                                                     string.Empty, string.Empty, string.Empty, false,
                                                     DateTime.MinValue, false, string.Empty, string.Empty);
                    loginData = new Account.Login.LoginData(serviceBridge, anonymousUser, loginInformation, Account.Login.LicensingType.Unlicensed);
                    return loginSuccessful;
                }

                var licenseType = viewModel.CurrentUser.IsActivated ? Account.Login.LicensingType.RequiresTrial : Account.Login.LicensingType.Trial;
                loginData = new Account.Login.LoginData(serviceBridge, viewModel.CurrentUser, loginInformation, licenseType);
                return loginSuccessful;
            }
        }

        /// <summary>
        /// Runs the async login on the thread pool and blocks for it, so its continuations don't
        /// need the calling thread's synchronization context while that thread waits;
        /// GetAwaiter().GetResult() rethrows the original exception unwrapped.
        /// </summary>
        private static Account.UserData ExecuteBackgroundLogin(OdidLoginProvider loginProvider, string refreshToken)
        {
            return Task.Run(async () => await loginProvider.BackgroundLogin(refreshToken).ConfigureAwait(false)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Returns Error when fetching the latest version throws an AggregateException. Returns
        /// NoUpdateAvailable when the service reports failure or a version not newer than the
        /// running one, and otherwise the choice made in the update dialog. Example: running 2.3
        /// with 2.3 available gives NoUpdateAvailable; 2.4 available opens the dialog.
        /// </summary>
        public UpdateResult Update(LoginInformation loginInformation)
        {
            if(loginInformation == null)
            {
                throw new ArgumentNullException(nameof(loginInformation));
            }

            var serviceBridge = new UpdateServiceBridge(loginInformation.CustomizationModel.Service.ServiceEndpoint,
                                                        loginInformation.ApplicationInfo);

            Version availableVersion;
            try
            {
                using(var serviceClient = serviceBridge.CreateServiceClient())
                {
                    // Blocking on .Result wraps any failure in AggregateException, which is why
                    // that type is caught below; a service message is shown even when Success is
                    // false.
                    var response = serviceBridge.GetLatestVersionAsync(serviceClient).Result;
                    if(response.ResponseMessage != null)
                    {
                        CustomMessageBox.Show(response.ResponseMessage.TranslatedContent, response.ResponseMessage.TranslatedSubject,
                                              false);
                    }

                    availableVersion = response.Success ? response.AvailableVersion : null;
                }
            }
            catch(AggregateException e)
            {
                // Only communication failures are logged, but every AggregateException ends in
                // UpdateResult.Error.
                if(e.InnerException is System.ServiceModel.CommunicationException)
                {
                    LoggerSingleton.Instance.AddException(e);
                }

                return UpdateResult.Error;
            }

            var currentVersion = loginInformation.ApplicationInfo.Version;
            if((availableVersion == null) || (availableVersion <= currentVersion))
            {
                return UpdateResult.NoUpdateAvailable;
            }

            var result = ShowUpdateView(loginInformation.ApplicationInfo.Version, availableVersion, serviceBridge,
                                    loginInformation.CustomizationModel.Branding.ManufacturerHomepageUrl);
            _serviceConnectionErrorHandler.CheckForErrors();

            return result;
        }

        /// <summary>
        /// A dialog closed without a true result, including null, counts as Close; a confirmed
        /// dialog becomes Skip when the view model's Skipped flag is set and Update otherwise.
        /// </summary>
        private UpdateResult ShowUpdateView(Version currentVersion, Version availableVersion, UpdateServiceBridge serviceBridge, string manufacturerUrl)
        {
            var viewModel = new UpdateViewModel(_serviceConnectionErrorHandler, serviceBridge, currentVersion, availableVersion, manufacturerUrl);
            var view = new UpdateView
            {
                DataContext = viewModel
            };

            var result = view.ShowDialog() ?? false;
            if(result)
            {
                return viewModel.Skipped ? UpdateResult.Skip : UpdateResult.Update;
            }

            return UpdateResult.Close;
        }
    }
}
