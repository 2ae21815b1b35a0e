/*
 * Treats a file as locked when opening it for writing throws any exception; that open creates a
 * missing file.
 */
using System;
using System.IO;
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
	public static class FileAccessHelper
	{
		public static bool IsLocked(string filename)
		{
			if (filename == null)
			{
				throw new ArgumentNullException("filename");
			}
			try
			{
				using (File.OpenWrite(filename))
				{
				}
				return false;
			}
			catch (Exception)
			{
			}
			return true;
		}
	}
}
