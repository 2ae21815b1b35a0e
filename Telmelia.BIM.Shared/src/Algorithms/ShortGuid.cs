/*
 * Turns a Guid into a 22-character Base64 string that uses '_' and '-' in place of '/' and '+',
 * and turns such a string back.
 */
using System;

namespace Telmelia.BIM.Shared.Algorithms
{
    public static class ShortGuid
    {
        public static string NewShortGuid()
        {
            return FromGuid(Guid.NewGuid());
        }

        public static string FromGuid(Guid guid)
        {
            // 16 bytes give 24 Base64 characters, and the last two are always "==" padding.
            // Cutting to 22 loses nothing, and ToGuid adds the padding back.
            return Convert.ToBase64String(guid.ToByteArray())
                .Replace("/", "_")
                .Replace("+", "-")
                .Substring(0, 22);
        }

        public static Guid ToGuid(string encoded)
        {
            encoded = encoded.Replace("_", "/");
            encoded = encoded.Replace("-", "+");

            return new Guid(Convert.FromBase64String(encoded + "=="));
        }
    }
}
