using System;
using System.Security.Cryptography;
using System.Text;

namespace Telmelia.BIM.Shared.Algorithms
{
    /// <summary>
    /// Name-based GUIDs after RFC 4122 (version 5, SHA-1): the same namespace and name always give the same GUID.
    /// </summary>
    public static class NameBasedGuidFactory
    {
        public static readonly Guid UrlNamespace = new Guid("6ba7b811-9dad-11d1-80b4-00c04fd430c8");

        public static readonly Guid IsoOidNamespace = new Guid("6ba7b812-9dad-11d1-80b4-00c04fd430c8");

        public static Guid Create(Guid namespaceId, string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            var namespaceBytes = namespaceId.ToByteArray();
            SwapByteOrder(namespaceBytes);
            var nameBytes = Encoding.UTF8.GetBytes(name);

            byte[] hash;
            using (var sha1 = SHA1.Create())
            {
                // The namespace bytes are hashed before the name. Changing that order gives a
                // different GUID for the same inputs.
                sha1.TransformBlock(namespaceBytes, 0, namespaceBytes.Length, null, 0);
                sha1.TransformFinalBlock(nameBytes, 0, nameBytes.Length);
                hash = sha1.Hash;
            }

            var guidBytes = new byte[16];
            // Only the first 16 of the 20 SHA-1 bytes are kept.
            Array.Copy(hash, guidBytes, 16);
            // The high nibble of byte 6 becomes the version, 5.
            guidBytes[6] = (byte)((guidBytes[6] & 0x0F) | (5 << 4));
            // The top two bits of byte 8 become binary 10, the RFC 4122 variant.
            guidBytes[8] = (byte)((guidBytes[8] & 0x3F) | 0x80);
            // This converts back to the mixed-endian layout that the Guid constructor expects, so
            // ToString shows the bytes in hash order.
            SwapByteOrder(guidBytes);
            return new Guid(guidBytes);
        }

        // Guid.ToByteArray keeps the first three fields little-endian; RFC 4122 hashes them in network order.
        private static void SwapByteOrder(byte[] guid)
        {
            Swap(guid, 0, 3);
            Swap(guid, 1, 2);
            Swap(guid, 4, 5);
            Swap(guid, 6, 7);
        }

        private static void Swap(byte[] bytes, int left, int right)
        {
            (bytes[left], bytes[right]) = (bytes[right], bytes[left]);
        }
    }
}
