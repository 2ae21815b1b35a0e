/*
 * Ties a content object to a directory that is deleted, with everything in it, when the scope is
 * disposed.
 */
using System;
using System.IO;

namespace Telmelia.BIM.Revit.Core.Utilities
{
	public sealed class TempDirectoryScope<T> : IDisposable where T : class
	{
		public string DirectoryLocation { get; }

		public T Content { get; private set; }

		public bool Closed { get; private set; }

		public TempDirectoryScope(string directoryLocation, T content)
		{
			DirectoryLocation = directoryLocation ?? throw new ArgumentNullException(nameof(directoryLocation));
			Content = content ?? throw new ArgumentNullException(nameof(content));
		}

		public void Dispose()
		{
			// Repeated Dispose calls do nothing. Content is released and Closed is set before
			// deletion, so both hold even if the deletion throws.
			if (Closed)
				return;

			Content = null;
			Closed = true;

			if (Directory.Exists(DirectoryLocation))
				Directory.Delete(DirectoryLocation, true);
		}
	}
}
