/*
 * Encrypts and decrypts strings with the Windows data protection API, converting through UTF-8
 * bytes and Base64 text, with the protection scope fixed per instance.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Telmelia.BIM.ELLELIA.Account
{
    public sealed class ProtectedDataWrapper
    {
        /// <summary>
        /// With CurrentUser only the same Windows user can unprotect the data; with LocalMachine
        /// any process on the machine can.
        /// </summary>
        private readonly DataProtectionScope _dataProtectionScope;

        public ProtectedDataWrapper(DataProtectionScope dataProtectionScope)
        {
            _dataProtectionScope = dataProtectionScope;
        }

        /// <summary>
        /// Null or empty input throws; no extra entropy is passed, so the scope alone decides who
        /// can decrypt.
        /// </summary>
        public string Protect(string plainData)
        {
            if (string.IsNullOrEmpty(plainData))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(plainData));
            }

            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(plainData), null, _dataProtectionScope));
        }

        /// <summary>
        /// Reverses Protect with the same scope; malformed Base64 throws FormatException, and data
        /// protected for another user or machine throws CryptographicException.
        /// </summary>
        public string Unprotect(string encryptedString)
        {
            if (string.IsNullOrEmpty(encryptedString))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(encryptedString));
            }

            var outBytes = ProtectedData.Unprotect(Convert.FromBase64String(encryptedString), null, _dataProtectionScope);

            return Encoding.UTF8.GetString(outBytes);
        }
    }
}
