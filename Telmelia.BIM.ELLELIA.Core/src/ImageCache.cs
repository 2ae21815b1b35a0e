/*
 * Reads a file's bytes once, on first request, and keeps them in memory for later calls.
 */
using System;
using System.IO;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.Core
{

	public sealed class ImageCache
	{
		public string Filename { get; }

		public ImageCache(string filename)
		{
			Filename = filename ?? throw new ArgumentNullException(nameof(filename));
		}

		public bool TryGetImage(out byte[] image)
		{
			if (_image == null)
			{
				// A missing file caches an empty array, so later calls never check the disk again.
				_image = File.Exists(Filename) ? File.ReadAllBytes(Filename) : Array.Empty<byte>();
			}
			// A copy goes out, so callers can't change the cached bytes. Returns true only if any
			// bytes were read.
			image = _image.ToArray();
			return image != null && image.Length > 0;
		}


		#region Fields

		private byte[] _image;

		#endregion
	}
}
