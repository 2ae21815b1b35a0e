using System.Runtime.InteropServices;

namespace Telmelia.BIM.Shared.NativeMethods
{
    // Remarks: Create path with the CreateDirectory function
    public static class ShlwApiNativeMethods
    {
        /// <summary>
        /// The PathRelativePathTo function creates a relative path from one file or folder to another.
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/bb773740(v=vs.85).aspx
        /// </summary>
        /// <param name="lpszDst"></param>
        /// <param name="from"></param>
        /// <param name="attrFrom"></param>
        /// <param name="to"></param>
        /// <param name="attrTo"></param>
        /// <returns></returns>
        [DllImport("shlwapi.dll")]
        public static extern bool PathRelativePathTo(
               [Out] System.Text.StringBuilder lpszDst,
               [In] string from,
               [In] uint attrFrom,
               [In] string to,
               [In] uint attrTo);
    }
}
