using System;
using System.IO;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Extensions
{
    /// <summary>
    /// Stream helpers used when API results are handed on as byte arrays.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the stream from its current position to its end and returns the bytes read.
        /// </summary>
        public static byte[] ToByteArray(this Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
