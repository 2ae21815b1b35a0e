/*
 * Opens an embedded resource of this assembly by full manifest name; null when none matches.
 */
using System;
using System.IO;

namespace Telmelia.BIM.ELLELIA.Exchange;

public static class Resources
{
	public static Stream GetFileStream(string filename)
	{
		return typeof(Resources).Assembly.GetManifestResourceStream(filename ?? throw new ArgumentNullException(nameof(filename)));
	}
}
