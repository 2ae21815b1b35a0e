/*
 * Signs a user in through OpenID Connect and turns the result into a UserData that is also
 * reported to the update service. CreateLoginProvider first asks the update service for the client
 * id and builds the OidcClient from it. Login then runs the interactive browser flow, while
 * BackgroundLogin redeems a stored refresh token. Both pass their tokens to GetUserInfo, which
 * reads the user-info claims, adds the member relation when one is returned, calls LoginUser and
 * then GetUserStatus. Failures are logged, some also flag an error on the shared
 * ServiceConnectionErrorHandler, and many failure paths return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Serialization.Json;
using Telmelia.BIM.ELLELIA.Account.ServiceModel;
using Telmelia.BIM.ELLELIA.Account.Login;
using Telmelia.BIM.ELLELIA.Account.MemberRelationModel;

namespace Telmelia.BIM.ELLELIA.Account
{
    public sealed class OdidLoginProvider
    {
        private readonly OidcClient _oidcClient;
        /// <summary>
        /// Used for the client-id lookup during creation and later by LoginUser and GetUserStatus,
        /// each of which creates its own service client from it.
        /// </summary>
        private readonly UpdateServiceBridge _updateServiceBridge;
        /// <summary>
        /// Shared with the caller; the flags set here (LoginFailed, CommunicationFailed,
        /// NoLicenseManagementConnection) end up in its error set and its prioritized error text.
        /// </summary>
        private readonly ServiceConnectionErrorHandler _serviceConnectionErrorHandler;

        // The sign-in server is a setting (appSettings "OdidLink"); without it, this machine.
        public static readonly string OdidLink = System.Configuration.ConfigurationManager.AppSettings["OdidLink"] ?? "http://127.0.0.1:7893/";

        /// <summary>
        /// Every argument is required; CreateLoginProvider is the path that derives the OidcClient
        /// options from the update service before calling this.
        /// </summary>
        public OdidLoginProvider(
            OidcClient oidcClient,
            UpdateServiceBridge updateServiceBridge,
            ServiceConnectionErrorHandler serviceConnectionErrorHandler)
        {
            _oidcClient = oidcClient ?? throw new ArgumentNullException(nameof(oidcClient));
            _updateServiceBridge = updateServiceBridge ?? throw new ArgumentNullException(nameof(updateServiceBridge));
            _serviceConnectionErrorHandler = serviceConnectionErrorHandler ?? throw new ArgumentNullException(nameof(serviceConnectionErrorHandler));
        }

        /// <summary>
        /// Returns null after flagging NoLicenseManagementConnection when the client-id lookup
        /// fails with a CommunicationException or an AggregateException; any other exception
        /// propagates to the caller.
        /// </summary>
        public static async Task<OdidLoginProvider?> CreateLoginProvider(
            string endpointAddress,
            ApplicationInfo applicationInfo,
            ServiceConnectionErrorHandler serviceConnectionErrorHandler,
            IBrowser loginBrowser)
        {
            if (endpointAddress == null)
            {
                throw new ArgumentNullException(nameof(endpointAddress));
            }

            if (applicationInfo == null)
            {
                throw new ArgumentNullException(nameof(applicationInfo));
            }

            if (serviceConnectionErrorHandler == null)
            {
                throw new ArgumentNullException(nameof(serviceConnectionErrorHandler));
            }

            if (loginBrowser == null)
            {
                throw new ArgumentNullException(nameof(loginBrowser));
            }

            try
            {
                var serviceBridge = new UpdateServiceBridge(endpointAddress, applicationInfo);

                // The service client is disposed when this block ends, so it serves only the
                // client-id lookup; the bridge itself is kept for later calls.
                using (var client = serviceBridge.CreateServiceClient())
                {
                    var clientId = await serviceBridge.GetClientIdByDomainIdAsync(client).ConfigureAwait(false);

                    var optionsClientId = clientId.ClientId.ClientId;

                    // offline_access in the scope asks the authority for a refresh token, which
                    // BackgroundLogin later redeems; loginBrowser is what receives the redirect to
                    // RedirectUri.
                    var options = new OidcClientOptions
                    {
                        Authority = OdidLink,
                        ClientId = optionsClientId,
                        Scope = "openid offline_access profile email id.orgadata.com:read",
                        RedirectUri = "http://localhost:7892/",
                        Browser = loginBrowser,
                    };

                    var oidcClient = new OidcClient(options);

                    return new OdidLoginProvider(oidcClient, serviceBridge, serviceConnectionErrorHandler);
                }
            }
            catch (AggregateException ex)
            {
                // Only an AggregateException that wraps a CommunicationException is logged, but
                // every AggregateException still flags the error and yields null.
                if (ex.InnerException is CommunicationException)
                {
                    LoggerSingleton.Instance.AddException(ex);
                }

                // Supress error message because of desired minimal user disturbance.
                serviceConnectionErrorHandler.SetError(ServiceConnectionErrorType.NoLicenseManagementConnection, true);

                return null;
            }
            catch (CommunicationException ex)
            {
                LoggerSingleton.Instance.AddException(ex);

                // Supress error message because of desired minimal user disturbance.
                serviceConnectionErrorHandler.SetError(ServiceConnectionErrorType.NoLicenseManagementConnection, true);

                return null;
            }
        }

        /// <summary>
        /// Runs the interactive browser flow with a 300-second limit; a user cancel returns null
        /// without flagging anything, while an exception or an error result flags LoginFailed and
        /// returns null.
        /// </summary>
        public async Task<UserData?> Login()
        {
            var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(300));

            LoginResult? result;
            try
            {
                result = await _oidcClient.LoginAsync(new LoginRequest(), cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                LoggerSingleton.Instance.AddException(e);
                _serviceConnectionErrorHandler.SetError(ServiceConnectionErrorType.LoginFailed, true);

                return null;
            }

            // Checked before the general error case so that a user cancel is only logged and is
            // not reported as LoginFailed.
            if (result != null && result.IsError && result.Error == "UserCancel")
            {
                LoggerSingleton.Instance.AddMessage("OpenIdConnect-Login canceled by user.");
                return null;
            }

            if (result == null || result.IsError)
            {
                LoggerSingleton.Instance.AddMessage("Login failed. Error: " + result?.Error + ", Description: " + result?.ErrorDescription);
                _serviceConnectionErrorHandler.SetError(ServiceConnectionErrorType.LoginFailed, true);

                return null;
            }

            // On success both tokens go on to GetUserInfo, and the refresh token ends up in the
            // returned UserData.
            return await GetUserInfo(result.AccessToken, result.RefreshToken);
        }

        /// <summary>
        /// Signs in silently with a stored refresh token; unlike Login, every failure is only
        /// logged and returns null, leaving the error handler untouched. A null token throws
        /// ArgumentNullException.
        /// </summary>
        public async Task<UserData?> BackgroundLogin(string refreshToken)
        {
            if (refreshToken == null)
            {
                throw new ArgumentNullException(nameof(refreshToken));
            }

            RefreshTokenResult? refreshTokenResult;

            try
            {
                refreshTokenResult = await _oidcClient.RefreshTokenAsync(refreshToken);
            }
            catch (Exception e)
            {
                LoggerSingleton.Instance.AddMessage("BackgroundLogin failed. Reason: " + e.Message);
                return null;
            }

            if (refreshTokenResult == null || refreshTokenResult.IsError)
            {
                LoggerSingleton.Instance.AddMessage("BackgroundLogin failed. Error: " + refreshTokenResult?.Error + ", Description: " + refreshTokenResult?.ErrorDescription);
                return null;
            }

            // The refresh token from the result, not the one passed in, is carried forward, so
            // UserData.RefreshToken holds the newest token the authority issued.
            return await GetUserInfo(refreshTokenResult.AccessToken, refreshTokenResult.RefreshToken);
        }

        /// <summary>
        /// Builds the UserData from the user-info claims: a null claims list returns null, a
        /// missing sub or identity claim throws ArgumentNullException, and an AggregateException
        /// from the later steps is logged and returns null, flagging CommunicationFailed when it
        /// wraps a CommunicationException.
        /// </summary>
        private async Task<UserData?> GetUserInfo(string accessToken, string refreshToken)
        {
            UserInfoResult? userInfoResult;
            try
            {
                userInfoResult = await _oidcClient.GetUserInfoAsync(accessToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                LoggerSingleton.Instance.AddMessage("GetUserInfo failed. Reason: " + e.Message);
                return null;
            }

            if (userInfoResult?.Claims == null)
            {
                return null;
            }

            // A claim type that occurs more than once keeps only its first value.
            var userInformation = userInfoResult.Claims
                .GroupBy(claim => claim.Type)
                .ToDictionary(group => group.Key, group => group.First().Value);

            // Both claims are mandatory because GetUserStatus parses each of them as a Guid.
            if (!userInformation.TryGetValue("sub", out var subGuid))
            {
                throw new ArgumentNullException(nameof(subGuid));
            }

            // identity = guid in odid
            if (!userInformation.TryGetValue("https://claims.id.orgadata.com/identity", out var identityGuid))
            {
                throw new ArgumentNullException(nameof(identityGuid));
            }

            try
            {
                // TryGetMemberRelation blocks with Result, so its HTTP failures surface here as an
                // AggregateException and land in the catch below. On a non-200 reply the two keys
                // stay absent and UserData falls back to empty strings; Add throws
                // ArgumentException if the claims already held a key with either name.
                if (TryGetMemberRelation(accessToken, identityGuid, out var memberRelation))
                {
                    userInformation.Add("GroupName", memberRelation!.Group.GroupName);
                    userInformation.Add("RelationTypeName", memberRelation.RelationType.Name);
                }

                // LoginUser reports the user with IsActivated false first; only after it completes
                // is the server-side status read, and that status decides IsActivated in the
                // returned UserData.
                await LoginUser(refreshToken, userInformation);
                return await GetUserStatus(refreshToken, subGuid, identityGuid, userInformation);
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException is CommunicationException)
                {
                    _serviceConnectionErrorHandler.SetError(ServiceConnectionErrorType.CommunicationFailed, true);
                }

                LoggerSingleton.Instance.AddException(ex);
                return null;
            }
        }

        /// <summary>
        /// Fetches the member relation for identityId from the authority's member-relations
        /// endpoint with the access token as bearer credential; returns false with memberRelation
        /// null for any status other than 200, otherwise true with the deserialized body.
        /// </summary>
        private bool TryGetMemberRelation(
            string accessToken,
            string identityId,
            out MemberRelation? memberRelation)
        {
            memberRelation = null;

            var httpClient = new HttpClient
            {
                DefaultRequestHeaders =
                {
                    Authorization = new AuthenticationHeaderValue("Bearer", accessToken)
                }
            };

            // OdidLink is concatenated directly, so it has to end with a slash: a link ending in
            // "/" gives <link>api/member-relations/<identityId>, while one without the slash would
            // run the path into the last segment.
            var response = (httpClient.GetAsync(OdidLink + "api/member-relations/" + identityId)).Result;
            var response2 = response.Content.ReadAsStringAsync().Result;

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                return false;
            }

            memberRelation = new JsonDeserializer().Deserialize<MemberRelation>(response2);

            return true;
        }

        /// <summary>
        /// Guid.Parse throws FormatException if either value is not a GUID. The returned UserData
        /// takes IsActivated from the server reply and the current local time as the last login
        /// date.
        /// </summary>
        private async Task<UserData> GetUserStatus(
            string refreshToken,
            string subGuid,
            string identityId,
            IReadOnlyDictionary<string, string> userInformation)
        {
            var response = await _updateServiceBridge.GetUserStatusAsync(
                _updateServiceBridge.CreateServiceClient(),
                Guid.Parse(subGuid),
                Guid.Parse(identityId)).ConfigureAwait(false);

            return UserData.CreateFromDictionary(
                userInformation,
                refreshToken,
                response.IsActivated,
                DateTime.Now);
        }

        /// <summary>
        /// Sends a UserData built from the same claims to the update service; the activation flag
        /// sent from here is always false.
        /// </summary>
        private async Task LoginUser(string refreshToken, IReadOnlyDictionary<string, string> userInformation)
        {
            // LicenseStatus / UserLoggedInStatus will be defined by the server.
            var userData = UserData.CreateFromDictionary(
                userInformation,
                refreshToken,
                false,
                DateTime.Now);

            await _updateServiceBridge.LoginUserAsync(_updateServiceBridge.CreateServiceClient(), userData).ConfigureAwait(false);
        }

        /// <summary>
        /// Ends the session at the authority with the browser hidden and a 300-second limit;
        /// failures are only logged, nothing is flagged or thrown, and the caller cannot tell
        /// success from failure.
        /// </summary>
        public async Task Logout()
        {
            var request = new LogoutRequest()
            {
                BrowserDisplayMode = DisplayMode.Hidden
            };

            var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(300));

            LogoutResult? logoutResult;
            try
            {
                logoutResult = await _oidcClient.LogoutAsync(request, cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                LoggerSingleton.Instance.AddMessage("Logout failed. Reason: " + e.Message);
                return;
            }

            if (logoutResult == null || logoutResult.IsError)
            {
                LoggerSingleton.Instance.AddMessage("Logout failed. Error: " + logoutResult?.Error + ", Description: " + logoutResult?.ErrorDescription);
                return;
            }

            LoggerSingleton.Instance.AddMessage("Logout was successful.");
        }
    }
}
