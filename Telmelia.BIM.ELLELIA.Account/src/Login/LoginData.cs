/*
 * Bundles what a completed login produces: the service bridge, the user, the login settings and
 * the licensing type. The constructor also derives a protected copy of the account data from the
 * user. That container is built once, so later changes to the user object do not reach it.
 */
namespace Telmelia.BIM.ELLELIA.Account.Login
{
    using System;
    using System.Globalization;
    using ServiceModel;

    public sealed class LoginData
    {
        public LoginData(
            UpdateServiceBridge updateServiceBridge,
            UserData userData,
            LoginInformation loginInformation,
            LicensingType licensingType)
        {
            this.UpdateServiceBridge = updateServiceBridge ?? throw new ArgumentNullException(nameof(updateServiceBridge));

            this.UserData = userData ?? throw new ArgumentNullException(nameof(userData));

            this.LoginInformation = loginInformation ?? throw new ArgumentNullException(nameof(loginInformation));

            this.LicensingType = licensingType;

            // This runs after the null checks above, so the user passed here is never null.
            this.ProtectedAccountDataContainer = CreateProtectedAccountDataContainer(this.UserData);
        }

        private static ProtectedAccountDataContainer CreateProtectedAccountDataContainer(UserData user)
        {
            // Invariant culture with a 12-hour clock and an AM/PM designator keeps the text the
            // same whatever the user's regional settings are.
            const string dateTimeFormat = "MM/dd/yyyy hh:mm:ss tt";
            var dateTimeFormatCulture = CultureInfo.InvariantCulture;

            var protectedWrapper = new ProtectedDataWrapper(System.Security.Cryptography.DataProtectionScope.CurrentUser);

            // An empty refresh token is stored as empty rather than protected.
            var protectedRefreshToken = user.RefreshToken == string.Empty
                                           ? string.Empty
                                           : protectedWrapper.Protect(user.RefreshToken);

            var lastLoginDateString = user.LastLoginDate.ToString(dateTimeFormat, dateTimeFormatCulture);
            var protectedLastLoginDate = lastLoginDateString == string.Empty
                                            ? string.Empty
                                            : protectedWrapper.Protect(lastLoginDateString);

            // bool.ToString gives "True" or "False", and that text is what gets protected.
            var protectedIsActivated = protectedWrapper.Protect(user.IsActivated.ToString());

            // Only the token, the last login date and the activation flag are protected; the name
            // and email fields pass through unchanged.
            return new ProtectedAccountDataContainer(
                protectedRefreshToken,
                protectedLastLoginDate,
                user.PreferredUsername,
                user.FullName,
                user.FirstName,
                user.LastName,
                user.Email,
                protectedIsActivated);
        }

        public UpdateServiceBridge UpdateServiceBridge { get; }

        public UserData UserData { get; }

        public LicensingType LicensingType { get; }

        public LoginInformation LoginInformation { get; }

        public ProtectedAccountDataContainer ProtectedAccountDataContainer { get; }
    }
}
