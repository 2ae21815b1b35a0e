using System;
using System.Runtime.InteropServices;

namespace Telmelia.BIM.Shared.NativeMethods
{
    /// <summary>
    /// Kernel32 interop for attaching a console to the process, finding its window and detaching it
    /// again, and for reading the user's location setting.
    /// </summary>
    public static class Kernel32NativeMethods
    {
        /// <summary>
        /// The AllocConsole function allocates a new console for the calling process.
        /// https://learn.microsoft.com/en-us/windows/console/allocconsole
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void AllocConsole();

        /// <summary>
        /// Flags for <see cref="GetUserGeoID"/>.
        /// </summary>
        public enum GeoClass
        {
            /// <summary>
            /// The user's location in the ISO 3166-1 three-digit country/region code.
            /// https://learn.microsoft.com/en-us/windows/win32/intl/table-of-geographical-locations
            /// </summary>
            Nation = 16,

            /// <summary>
            /// The user's location by five-digit M49 code that identifies more specific location than the nation.
            /// https://learn.microsoft.com/en-us/windows/win32/intl/table-of-geographical-locations
            /// </summary>
            Region = 14
        }

        /// <summary>
        /// The GetConsoleWindow function retrieves the window handle used by the console associated with the calling process.
        /// https://learn.microsoft.com/en-us/windows/console/getconsolewindow
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetConsoleWindow();

        /// <summary>
        /// The FreeConsole function detaches the calling process from its console.
        /// https://learn.microsoft.com/en-us/windows/console/freeconsole
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void FreeConsole();

        /// <summary>
        /// The GetUserGeoID function returns the user's preferences for the location based on the specified class.
        /// https://learn.microsoft.com/en-us/windows/win32/api/winnls/nf-winnls-getusergeoid
        /// </summary>
        /// <param name="geoClass">
        /// Geographical location type to retrieve. This can be one of the following GEOCLASS enumeration values:
        /// <see cref="GeoClass.Nation"/> - The user's location in the ISO 3166-1 three-digit country/region code.
        /// <see cref="GeoClass.Region"/> - The user's location by five-digit M49 code that identifies more specific location than the nation.
        /// </param>
        /// <returns></returns>
        /// <remarks>Windows API GetUserGeoID returns 0 if there is no value associated with geoClass.</remarks>
        [DllImport("kernel32.dll")]
        public static extern int GetUserGeoID(GeoClass geoClass);
    }
}
