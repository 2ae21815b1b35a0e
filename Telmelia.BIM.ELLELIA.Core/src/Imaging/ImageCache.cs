/*
 * Reads a file's bytes once, on first request, and gives each caller its own copy so the cached
 * data cannot be altered from outside.
 */
using System;
using System.IO;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.Core.Imaging
{
    public sealed class ImageCache
    {
        private byte[] _image;

        public string Filename { get; }

        public ImageCache(string filename)
        {
            this.Filename = filename ?? throw new ArgumentNullException(nameof(filename));
        }

        public bool TryGetImage(out byte[] image)
        {
            if (_image == null)
            {
                // A missing file caches an empty array, so the disk is not checked again and every
                // later call returns false.
                _image = File.Exists(Filename) 
                        ? File.ReadAllBytes(Filename) 
                        : Array.Empty<byte>();
            }

            image = _image.ToArray();
            return image != null && image.Length != 0;
        }
    }
}
