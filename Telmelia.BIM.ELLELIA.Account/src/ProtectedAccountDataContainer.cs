/*
 * Holds one account's stored values, refresh token included, all as strings fixed at construction.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Account
{
    public sealed class ProtectedAccountDataContainer
    {
        /// <summary>
        /// Every argument except isActivated must be non-null, though empty strings are accepted;
        /// isActivated may be null.
        /// </summary>
        public ProtectedAccountDataContainer(
            string refreshToken,
            string lastWorkDateTime,
            string username,
            string fullname,
            string firstname,
            string lastname,
            string email,
            string isActivated)
        {
            RefreshToken = refreshToken ?? throw new ArgumentNullException(nameof(refreshToken));
            LastWorkDateTime = lastWorkDateTime ?? throw new ArgumentNullException(nameof(lastWorkDateTime));
            Username = username ?? throw new ArgumentNullException(nameof(username));
            Fullname = fullname ?? throw new ArgumentNullException(nameof(fullname));
            Firstname = firstname ?? throw new ArgumentNullException(nameof(firstname));
            Lastname = lastname ?? throw new ArgumentNullException(nameof(lastname));
            Email = email ?? throw new ArgumentNullException(nameof(email));
            IsActivated = isActivated;
        }

        public string RefreshToken { get; }

        /// <summary>
        /// Kept as text, so no date format is enforced here.
        /// </summary>
        public string LastWorkDateTime { get; }

        public string Username { get; }

        public string Fullname { get; }

        public string Firstname { get; }

        public string Lastname { get; }

        public string Email { get; }

        /// <summary>
        /// Also a string and, unlike the other properties, it may be null.
        /// </summary>
        public string IsActivated { get; }
    }
}
