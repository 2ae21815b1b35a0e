/*
 * Pairs a required file path with a settable flag recording whether that file changed.
 */
using System;
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
	public sealed class FileStatus
	{
		public FileStatus(string filePath)
		{
			this.FilePath = ((filePath != null) ? filePath : throw new ArgumentNullException("filePath"));
		}
		public string FilePath { get; }
		public bool Changed { get; set; }
	}
}
