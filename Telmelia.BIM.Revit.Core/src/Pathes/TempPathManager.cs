/*
 * Resolves the plugin's working folders under the roaming application-data folder and hands out
 * unused file and directory paths inside them. The getters form a chain: root, then crash reports
 * or sessions, then a folder named after the current process id. Each getter always creates its
 * parents but creates its own folder only when asked. Temporary names come from
 * ShortGuid.NewShortGuid and are retried up to CreationTries times, while crash report names come
 * from the local time.
 */
using System;
using System.Diagnostics;
using System.IO;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.Revit.Core.Pathes
{
    /// <summary>
    /// Every path lives under %AppData%\Telmelia.BIM.Revit, with crash reports and per-process
    /// session folders below it.
    /// </summary>
    public static class TempPathManager
    {
        /// <summary>
        /// Caps both ShortGuid retry loops, which throw after 100 existing names in a row.
        /// </summary>
        public static int CreationTries { get; } = 100;

        public static string RootFolderName { get; } = "Telmelia.BIM.Revit";

        public static string CrashReportsFolderName { get; } = "CrashReports";

        public static string SessionsFolderName { get; } = "Sessions";

        /// <summary>
        /// Read once when the type initializes, so every call in this process uses the same session
        /// folder; for example, process id 4812 gives Sessions\4812.
        /// </summary>
        public static string CurrentSessionsFolderName { get; } = Process.GetCurrentProcess().Id.ToString();

        public static string GetPluginRootDirectory(bool createIfMissing)
        {
            var applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            var root = Path.Combine(applicationData, RootFolderName);
            if (createIfMissing && !Directory.Exists(root)) 
                Directory.CreateDirectory(root);

            return root;
        }

        public static string GetPluginCrashReportsDirectory(bool createIfMissing)
        {
            // Passes true whatever the caller asked, so the root is always created and
            // createIfMissing governs only the CrashReports folder itself. The two session getters
            // below follow the same pattern.
            var rootDirectory = GetPluginRootDirectory(true);
            var root = Path.Combine(rootDirectory, CrashReportsFolderName);
            if (createIfMissing && !Directory.Exists(root))
                Directory.CreateDirectory(root);

            return root;
        }

        public static string CreateCrashReportFilename()
        {
            return CreateCrashReportFilename("log");
        }

        public static string CreateCrashReportFilename(string extension)
        {
            if (extension == null)
                throw new ArgumentNullException(nameof(extension));

            // The timestamp runs from the four-digit year down to ten-thousandths of a second.
            // TrimStart lets "log" and ".log" both end up with a single dot.
            var currentTime = DateTime.Now.ToString("yyyyMMddHHmmssffff") + "." + extension.TrimStart('.');
            var fileName = Path.GetFullPath(Path.Combine(GetPluginCrashReportsDirectory(true), currentTime));

            // No retry here: an existing file with the same timestamp name goes straight to the
            // exception. The returned file is not created.
            if (!File.Exists(fileName))
                return fileName;

            throw new Exception("Unable to create an unique crash report filename.");
        }

        public static string GetPluginSessionDirectory(bool createIfMissing)
        {
            var rootDirectory = GetPluginRootDirectory(true);
            var root = Path.Combine(rootDirectory, SessionsFolderName);
            if (createIfMissing && !Directory.Exists(root))
                Directory.CreateDirectory(root);

            return root;
        }

        public static string GetCurrentPluginSessionDirectory(bool createIfMissing)
        {
            var sessionDirectory = GetPluginSessionDirectory(true);
            var root = Path.Combine(sessionDirectory, CurrentSessionsFolderName);
            if (createIfMissing && !Directory.Exists(root))
                Directory.CreateDirectory(root);

            return root;
        }

        public static string CreateUniqueTempDirectory()
        {
            // Each try asks for the session folder with creation on, so it is recreated if it was
            // deleted meanwhile.
            for (var i = 0; i < CreationTries; i++)
            {
                var shortGuid = ShortGuid.NewShortGuid();
                var directoryName = Path.GetFullPath(Path.Combine(GetCurrentPluginSessionDirectory(true), shortGuid));
                if (!Directory.Exists(directoryName))
                {
                    // Creating the directory before returning means the name is already taken when
                    // the caller receives it.
                    Directory.CreateDirectory(directoryName);
                    return directoryName;
                }
            }

            throw new Exception("Unable to create an unique temporary directory.");
        }

        public static string CreateUniqueTempFilename()
        {
            return CreateUniqueTempFilename("tmp");
        }

        public static string CreateUniqueTempFilename(string extension)
        {
            if (extension == null)
                throw new ArgumentNullException(nameof(extension));

            for (var i = 0; i < CreationTries; i++)
            {
                var shortGuid = ShortGuid.NewShortGuid() + "." + extension.TrimStart('.');
                var fileName = Path.GetFullPath(Path.Combine(GetCurrentPluginSessionDirectory(true), shortGuid));
                // Only checks existence and does not create the file, so the caller must write it.
                if (!File.Exists(fileName)) 
                    return fileName;
            }

            throw new Exception("Unable to create an unique temporary filename.");
        }
    }
}
