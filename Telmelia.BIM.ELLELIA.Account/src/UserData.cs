/*
 * Immutable snapshot of a signed-in user: identity GUIDs, profile fields, refresh token,
 * activation state, login time and the optional group relation. CreateFromDictionary maps a claim
 * dictionary, as built in the login flow, onto these fields and fills absent keys with Guid.Empty,
 * empty strings or false. The constructor itself only rejects null strings.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Account
{
    public sealed class UserData
    {
        /// <summary>
        /// Every string argument must be non-null, but empty strings are accepted, which is how
        /// CreateFromDictionary represents missing claims; the username argument sets
        /// PreferredUsername.
        /// </summary>
        public UserData(
            Guid subGuid,
            Guid identity,
            string refreshToken,
            string username,
            string fullName,
            string firstName,
            string lastName,
            string email,
            bool emailVerified,
            DateTime lastLoginDate,
            bool isActivated,
            string groupName,
            string relationTypeName)
        {
            SubGuid = subGuid;
            Identity = identity;
            RefreshToken = refreshToken ?? throw new ArgumentNullException(nameof(refreshToken));
            PreferredUsername = username ?? throw new ArgumentNullException(nameof(username));
            FullName = fullName ?? throw new ArgumentNullException(nameof(fullName));
            FirstName = firstName ?? throw new ArgumentNullException(nameof(firstName));
            LastName = lastName ?? throw new ArgumentNullException(nameof(lastName));
            Email = email ?? throw new ArgumentNullException(nameof(email));
            EmailVerified = emailVerified;
            LastLoginDate = lastLoginDate;
            IsActivated = isActivated;
            GroupName = groupName ?? throw new ArgumentNullException(nameof(groupName));
            RelationTypeName = relationTypeName ?? throw new ArgumentNullException(nameof(relationTypeName));
        }

        /// <summary>
        /// Looks up a fixed set of keys: sub, the identity claim, name, preferred_username,
        /// given_name, family_name, email, email_verified, and the GroupName and RelationTypeName
        /// entries the login flow adds. Keys not present keep their defaults, and unknown keys are
        /// ignored.
        /// </summary>
        public static UserData CreateFromDictionary(
            IReadOnlyDictionary<string, string> userInformation,
            string refreshToken,
            bool isActivated,
            DateTime lastLoginDate)
        {
            if (userInformation == null)
            {
                throw new ArgumentNullException(nameof(userInformation));
            }

            if (refreshToken == null)
            {
                throw new ArgumentNullException(nameof(refreshToken));
            }

            var subGuid = Guid.Empty;
            var identity = Guid.Empty;
            var fullName = string.Empty;
            var preferredUsername = string.Empty;
            var firstName = string.Empty;
            var lastName = string.Empty;
            var email = string.Empty;
            var emailVerified = false;
            var groupName = string.Empty;
            var relationTypeName = string.Empty;

            // Guid.Parse throws FormatException for a value that is not a GUID; there is no
            // fallback to Guid.Empty in that case.
            if (userInformation.TryGetValue("sub", out var sub))
            {
                subGuid = Guid.Parse(sub);
            }

            if (userInformation.TryGetValue("https://claims.id.orgadata.com/identity", out var identityGuid))
            {
                identity = Guid.Parse(identityGuid);
            }

            if (userInformation.TryGetValue("name", out var resultFullName))
            {
                fullName = resultFullName ?? string.Empty;
            }

            // There is no null fallback here or for GroupName and RelationTypeName, so a null
            // dictionary value for these keys reaches the constructor and throws
            // ArgumentNullException.
            if (userInformation.TryGetValue("preferred_username", out var resultPreferredUsername))
            {
                preferredUsername = resultPreferredUsername;
            }

            if (userInformation.TryGetValue("given_name", out var resultFirstName))
            {
                firstName = resultFirstName ?? string.Empty;
            }

            if (userInformation.TryGetValue("family_name", out var resultLastName))
            {
                lastName = resultLastName ?? string.Empty;
            }

            if (userInformation.TryGetValue("email", out var resultEmail))
            {
                email = resultEmail ?? string.Empty;
            }

            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace,
            // so a value such as "1" throws FormatException.
            if (userInformation.TryGetValue("email_verified", out var resultEmailVerified))
            {
                emailVerified = bool.Parse(resultEmailVerified);
            }

            if (userInformation.TryGetValue("GroupName", out var resultGroupName))
            {
                groupName = resultGroupName;
            }

            if (userInformation.TryGetValue("RelationTypeName", out var resultRelationTypeName))
            {
                relationTypeName = resultRelationTypeName;
            }

            return new UserData(
                subGuid,
                identity,
                refreshToken,
                preferredUsername,
                fullName,
                firstName,
                lastName,
                email,
                emailVerified,
                lastLoginDate,
                isActivated,
                groupName,
                relationTypeName);
        }

        public Guid SubGuid { get; }

        public Guid Identity { get; }

        public string FullName { get; }

        public string PreferredUsername { get; }

        public string FirstName { get; }

        public string LastName { get; }

        public string Email { get; }

        public bool EmailVerified { get; }

        /// <summary>
        /// Set by the caller; the login flow passes DateTime.Now, which is a local time.
        /// </summary>
        public DateTime LastLoginDate { get; }

        /// <summary>
        /// Holds whichever refresh token the caller supplied, which in the login flow is the newest
        /// one returned by the authority.
        /// </summary>
        public string RefreshToken { get; }

        public bool IsActivated { get; }

        public string GroupName { get; }

        public string RelationTypeName { get; }
    }
}
