/*
 * Immutable profile of the signed-in user; the four strings may not be null, though empty strings
 * are allowed.
 */
using System;

namespace Telmelia.BIM.ELLELIA.WPF
{
    public sealed class UserData
    {
        /// <summary>
        /// The username argument is stored as PreferredUsername.
        /// </summary>
        public UserData(string username, string firstName, string lastName, string email, bool emailVerified, bool isActivated)
        {
            PreferredUsername = username ?? throw new ArgumentNullException(nameof(username));
            FirstName = firstName ?? throw new ArgumentNullException(nameof(firstName));
            LastName = lastName ?? throw new ArgumentNullException(nameof(lastName));
            Email = email ?? throw new ArgumentNullException(nameof(email));
            EmailVerified = emailVerified;
            IsActivated = isActivated;
        }

        public string PreferredUsername { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public string Email { get; }
        public bool EmailVerified { get; }
        public bool IsActivated { get; }

        /// <summary>
        /// All strings empty and both flags false; LoginData.CreateEmpty builds on this.
        /// </summary>
        public static UserData CreateEmpty()
        {
            return new UserData(string.Empty, string.Empty, string.Empty, string.Empty, false, false);
        }
    }
}
