using System;
using System.Diagnostics;
using System.IO;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.Revit.Core.Environment {
    /// <summary>
    /// Provides methods to handle all plug-in file and directory paths.
    /// </summary>
    public static class EnvironmentPathManager {
        #region Public Properties

        /// <summary>
        /// Gets the creation tries.
        /// </summary>
        /// <value>The creation tries.</value>
        public static int CreationTries { get; } = 100;

        /// <summary>
        /// Gets the name of the root folder.
        /// </summary>
        /// <value>The name of the root folder.</value>
        public static string RootFolderName { get; } = "Telmelia.BIM.Revit";

        /// <summary>
        /// Gets the name of the crash reports folder.
        /// </summary>
        /// <value>The name of the crash reports folder.</value>
        public static string CrashReportsFolderName { get; } = "CrashReports";

        /// <summary>
        /// Gets the name of the sessions folder.
        /// </summary>
        /// <value>The name of the sessions folder.</value>
        public static string SessionsFolderName { get; } = "Sessions";

        /// <summary>
        /// Gets the name of the settings folder.
        /// </summary>
        /// <value>The name of the settings folder.</value>
        public static string SettingsFolderName { get; } = "Settings";

        /// <summary>
        /// Gets the name of the current sessions folder.
        /// </summary>
        /// <value>The name of the current sessions folder.</value>
        public static string CurrentSessionsFolderName { get; } = Process.GetCurrentProcess().Id.ToString();

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the root directory.
        /// </summary>
        /// <param name="createIfMissing">if set to <c>true</c> then create missing directories.</param>
        /// <returns>The root directory.</returns>
        public static string GetPluginRootDirectory(bool createIfMissing) {
            // Every other plug-in path is built beneath this folder in the user's roaming
            // application data.
            var rootDirectory = Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                RootFolderName);

            if (createIfMissing) {
                if (!Directory.Exists(rootDirectory)) {
                    Directory.CreateDirectory(rootDirectory);
                }
            }

            return rootDirectory;
        }

        /// <summary>
        /// Gets the crash reports directory.
        /// </summary>
        /// <param name="createIfMissing">if set to <c>true</c> then create missing directories.</param>
        /// <returns>The crash reports directory.</returns>
        public static string GetPluginCrashReportsDirectory(bool createIfMissing) {
            // The root is always created, even when createIfMissing is false; the flag only
            // applies to the last folder level.
            var path = Path.Combine(
                GetPluginRootDirectory(true),
                CrashReportsFolderName);

            if (createIfMissing) {
                if (!Directory.Exists(path)) {
                    Directory.CreateDirectory(path);
                }
            }

            return path;
        }

        /// <summary>
        /// Creates the crash report filename.
        /// </summary>
        /// <returns>The crash report filename.</returns>
        /// <exception cref="System.Exception">Thrown if an unique filename cannot be created.</exception>
        public static string CreateCrashReportFilename() {
            return CreateCrashReportFilename("log");
        }

        /// <summary>
        /// Creates the crash report filename using the specified extension.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <returns>The crash report filename.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if extension is null.</exception>
        /// <exception cref="System.Exception">Thrown if an unique filename cannot be created.</exception>
        public static string CreateCrashReportFilename(string extension) {
            if (extension == null) {
                throw new ArgumentNullException(nameof(extension));
            }

            // The name carries the local time down to ten-thousandths of a second, so two reports
            // written within the same tick clash.
            var newFilename = $"{DateTime.Now:yyyyMMddHHmmssffff}.{extension.TrimStart('.')}";
            var newFile = Path.GetFullPath(Path.Combine(GetPluginCrashReportsDirectory(true), newFilename));
            // Tried only once, unlike the temp helpers; a clash throws rather than retrying. The
            // file itself is not created, so the returned name is only free at the moment of the
            // check.
            if (!File.Exists(newFile)) {
                return newFile;
            }

            throw new Exception("Unable to create an unique crash report filename.");
        }

        /// <summary>
        /// Gets the sessions directory.
        /// </summary>
        /// <param name="createIfMissing">if set to <c>true</c> then create missing directories.</param>
        /// <returns>The sessions directory.</returns>
        public static string GetPluginSessionDirectory(bool createIfMissing) {
            // The root is always created; createIfMissing only governs the Sessions folder.
            var sessionsDirectory = Path.Combine(GetPluginRootDirectory(true), SessionsFolderName);
            if (createIfMissing) {
                if (!Directory.Exists(sessionsDirectory)) {
                    Directory.CreateDirectory(sessionsDirectory);
                }
            }

            return sessionsDirectory;
        }

        /// <summary>
        /// Gets the settings directory.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="createIfMissing">if set to <c>true</c> then create missing directories.</param>
        /// <returns>The settings directory.</returns>
        public static string GetPluginSettingsDirectory(Guid configuration, bool createIfMissing) {
            var root = GetPluginRootDirectory(true);
            // The "B" format puts the GUID in braces and is then upper-cased, so each
            // configuration key always maps to the same folder name.
            var guid = configuration.ToString("B").ToUpperInvariant();
            var directory = Path.Combine(root, SettingsFolderName, guid);
            if (createIfMissing) {
                if (!Directory.Exists(directory)) {
                    Directory.CreateDirectory(directory);
                }
            }

            return directory;
        }

        /// <summary>
        /// Gets the sessions directory of the current process.
        /// </summary>
        /// <param name="createIfMissing">if set to <c>true</c> then create missing directories.</param>
        /// <returns>The sessions directory.</returns>
        public static string GetCurrentPluginSessionDirectory(bool createIfMissing) {
            // Each process gets its own session folder named after its process ID, so concurrent
            // instances do not share temporary files.
            var sessionsDirectory = Path.Combine(GetPluginSessionDirectory(true), CurrentSessionsFolderName);
            if (createIfMissing) {
                if (!Directory.Exists(sessionsDirectory)) {
                    Directory.CreateDirectory(sessionsDirectory);
                }
            }

            return sessionsDirectory;
        }

        /// <summary>
        /// Creates an unique temporary directory.
        /// </summary>
        /// <returns>The path of the unique temporary directory.</returns>
        /// <exception cref="System.Exception">Thrown if an unique temporary directory cannot be created.</exception>
        public static string CreateUniqueTempDirectory() {
            // Up to CreationTries (100) random names are tried before giving up.
            for (var i = 0; i < CreationTries; i++) {
                var newFilename = ShortGuid.NewShortGuid();
                var newPath = Path.GetFullPath(Path.Combine(GetCurrentPluginSessionDirectory(true), newFilename));
                if (!Directory.Exists(newPath)) {
                    // Unlike the filename helper, the directory is created before returning, which
                    // reserves it.
                    Directory.CreateDirectory(newPath);
                    return newPath;
                }
            }

            throw new Exception("Unable to create an unique temporary directory.");
        }

        /// <summary>
        /// Creates an unique temporary filename.
        /// </summary>
        /// <returns>The path to an unique temporary filename.</returns>
        /// <exception cref="System.Exception">Thrown if an unique temporary filename cannot be created.</exception>
        public static string CreateUniqueTempFilename() {
            return CreateUniqueTempFilename("tmp");
        }

        /// <summary>
        /// Creates an unique temporary filename.
        /// </summary>
        /// <param name="extension">The file name extension.</param>
        /// <returns>The path to an unique temporary filename.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if extension is null.</exception>
        /// <exception cref="System.Exception">Thrown if an unique temporary filename cannot be created.</exception>
        public static string CreateUniqueTempFilename(string extension) {
            if (extension == null) {
                throw new ArgumentNullException(nameof(extension));
            }

            for (var i = 0; i < CreationTries; i++) {
                // A leading dot is stripped from the extension so ".xml" and "xml" give the same
                // name.
                var newFilename = $"{ShortGuid.NewShortGuid()}.{extension.TrimStart('.')}";
                var newFile = Path.GetFullPath(Path.Combine(GetCurrentPluginSessionDirectory(true), newFilename));
                // Only the name is returned and no file is created, so uniqueness holds only at
                // the moment of the check.
                if (!File.Exists(newFile)) {
                    return newFile;
                }
            }

            throw new Exception("Unable to create an unique temporary filename.");
        }

        /// <summary>
        /// If necessary creates a rooted filename using the specified filename and the specified rootDirectory.
        /// </summary>
        /// <param name="rootDirectory">The root directory.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="generatedFilename">The generated filename.</param>
        /// <returns>True if [has been created] [the specified filename] otherwise false.</returns>
        public static bool CreateRootedFilename(string rootDirectory, string filename, out string generatedFilename) {
            // A rooted filename is used as is when the file exists; the root directory is then
            // ignored.
            if (filename != null && Path.IsPathRooted(filename) && File.Exists(filename)) {
                generatedFilename = filename;
                return true;
            }

            // Otherwise the name is resolved against the root directory; when neither file exists,
            // the result is false and the out value is null.
            if (rootDirectory != null && filename != null) {
                var currentPath = Path.Combine(rootDirectory, filename);
                if (currentPath != null && File.Exists(currentPath)) {
                    generatedFilename = currentPath;
                    return true;
                }
            }

            generatedFilename = null;
            return false;
        }

        #endregion
    }
}
