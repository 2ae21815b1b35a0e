/*
 * Checks how login data keeps account values. The container built from a user protects the refresh
 * token, the last work time and the activation flag under the current-user scope, and it keeps the
 * user name readable. User claims read from a dictionary become typed values or throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using Telmelia.BIM.ELLELIA.Account.Login;
using Telmelia.BIM.ELLELIA.Account.ServiceModel;
using Telmelia.BIM.ELLELIA.Core.Customization;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Account.Tests
{
    public sealed class AccountDataTests
    {
        private static readonly ApplicationInfo ApplicationInfo = new ApplicationInfo(new Version(1, 2), "domain");

        /// <summary>
        /// Builds login data around the given user with a local update endpoint; the tests read
        /// only its protected account data container.
        /// </summary>
        private static LoginData CreateLoginData(UserData user) =>
            new LoginData(
                new UpdateServiceBridge("http://127.0.0.1:1/", ApplicationInfo),
                user,
                new LoginInformation(ApplicationInfo, new CustomizationModel(), 7, false),
                LicensingType.Trial);

        [Fact]
        public void LoginProtectsAccountDataForTheCurrentUser()
        {
            var sub = Guid.NewGuid();
            var user = UserData.CreateFromDictionary(
                new Dictionary<string, string>
                {
                    ["sub"] = sub.ToString(),
                    ["preferred_username"] = "jdoe",
                    ["email"] = "jdoe@example.org",
                    ["email_verified"] = "TRUE",
                },
                "refresh-token",
                true,
                new DateTime(2024, 3, 7, 14, 5, 9));

            // A wrapper for the same current-user scope reverses the protection, so each matching
            // unprotected value shows that the field was protected for this user.
            var container = CreateLoginData(user).ProtectedAccountDataContainer;
            var wrapper = new ProtectedDataWrapper(DataProtectionScope.CurrentUser);

            Assert.Equal("refresh-token", wrapper.Unprotect(container.RefreshToken));
            // The last work time comes back as month-first, twelve-hour text with seconds.
            Assert.Equal("03/07/2024 02:05:09 PM", wrapper.Unprotect(container.LastWorkDateTime));
            Assert.Equal("True", wrapper.Unprotect(container.IsActivated));
            Assert.Equal("jdoe", container.Username);

            // Absent claims become empty strings; the verified flag is parsed ignoring case.
            Assert.Equal(sub, user.SubGuid);
            Assert.Equal(Guid.Empty, user.Identity);
            Assert.Equal(string.Empty, user.FullName);
            Assert.True(user.EmailVerified);
        }

        [Fact]
        public void EmptyRefreshTokenStaysEmptyAndBadClaimsThrow()
        {
            var user = UserData.CreateFromDictionary(new Dictionary<string, string>(), string.Empty, false, DateTime.MinValue);

            var container = CreateLoginData(user).ProtectedAccountDataContainer;

            // An empty token is stored as it is and not protected, unlike the activation flag
            // below, which is protected even when false.
            Assert.Equal(string.Empty, container.RefreshToken);
            Assert.Equal("False", new ProtectedDataWrapper(DataProtectionScope.CurrentUser).Unprotect(container.IsActivated));

            // A sub that is no GUID and a verified flag of yes both make parsing fail with a
            // FormatException.
            Assert.Throws<FormatException>(() => UserData.CreateFromDictionary(new Dictionary<string, string> { ["sub"] = "not-a-guid" }, string.Empty, false, DateTime.MinValue));
            Assert.Throws<FormatException>(() => UserData.CreateFromDictionary(new Dictionary<string, string> { ["email_verified"] = "yes" }, string.Empty, false, DateTime.MinValue));
        }
    }
}
