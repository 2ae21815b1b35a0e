/*
 * Builds the LoginInformation from the customization model, then runs the update check and the
 * login in that order through one LoginFactory and one error handler. The update check is skipped
 * when the handler reports errors after its first CheckForErrors. A closed update dialog aborts
 * with false, while an update error is recorded on the handler as UnexpectedError and login is
 * still attempted.
 */
using System;
using Telmelia.BIM.ELLELIA.Account;
using Telmelia.BIM.ELLELIA.Account.Login;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Telmelia.BIM.ELLELIA.Core.Settings;

namespace Telmelia.BIM.ELLELIA.WPF
{
    public static class LoginInformationFactory
    {
        /// <summary>
        /// Returns true only when TryRetrieveLogin both succeeds and yields non-null LoginData;
        /// loginData is set to null first, so it is defined on each early return.
        /// </summary>
        public static bool TryGenerateLoginData(CustomizationModel customizationModel, bool activateDebugSession,
            AccountSettings accountSettings,
            out Account.Login.LoginData loginData)
        {
            if(customizationModel == null)
            {
                throw new ArgumentNullException(nameof(customizationModel));
            }

            if(accountSettings == null)
            {
                throw new ArgumentNullException(nameof(accountSettings));
            }

            loginData = null;
            var loginInformation = CreateLoginInformation(customizationModel, activateDebugSession);
            if(loginInformation == null)
            {
                return false;
            }

            var errorHandler =
                new ServiceConnectionErrorHandler( customizationModel.Branding.Manufacturer, customizationModel.Service.ServiceEndpoint);
            errorHandler.CheckForErrors();

            var loginFactory = new LoginFactory(errorHandler);
            if(!errorHandler.HasErrors())
            {
                var result = loginFactory.Update(loginInformation);
                switch(result)
                {
                    case UpdateResult.NoUpdateAvailable:
                    case UpdateResult.Skip:
                    case UpdateResult.Update:
                        break;
                    case UpdateResult.Error:
                        errorHandler.SetError(ServiceConnectionErrorType.UnexpectedError, true);
                        break;
                    case UpdateResult.Close:
                        return false;
                    default:
                        // Guards against values outside the five handled cases.
                        throw new ArgumentOutOfRangeException(nameof(UpdateResult), result, null);
                }
            }

            var login = loginFactory.TryRetrieveLogin(loginInformation, accountSettings, out loginData);
            return loginData != null && login;
        }

        private static LoginInformation CreateLoginInformation(CustomizationModel customizationModel, bool activateDebugSession)
        {
            // Version.Parse throws on a missing or malformed host version, so the customization
            // model must carry one in a form such as "2.3" or "2.3.1".
            var hostVersion = Version.Parse(customizationModel.Program.HostVersion);
            var domainReference = customizationModel.Service.Domain.Reference;

            var applicationInfo = new ApplicationInfo(hostVersion, domainReference);
            var loginInformation = new LoginInformation(applicationInfo, customizationModel, 7, activateDebugSession);

            return loginInformation;
        }
    }
}
