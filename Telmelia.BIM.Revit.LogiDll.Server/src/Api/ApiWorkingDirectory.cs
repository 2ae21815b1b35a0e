/*
 * Temporarily switches the process working directory to the Api folder and switches it back on
 * disposal. The constructor checks the target and records the old directory, and Dispose restores
 * it. IsValidPath is a separate check that logs a high-priority message when it rejects a path.
 * The current directory is process-wide, so every other thread sees the switch until Dispose.
 */
using System;
using System.IO;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.LogiDll.Server.Api
{
    public sealed class ApiWorkingDirectory : IDisposable
    {
        public const string ProgMode = "BIM";

        private readonly string _oldWorkingDirectory;
        private bool _disposed;

        public ApiWorkingDirectory(string temporaryWorkingDirectory)
        {
            if (temporaryWorkingDirectory == null)
            {
                throw new ArgumentNullException(nameof(temporaryWorkingDirectory));
            }
            if (!Directory.Exists(temporaryWorkingDirectory))
            {
                throw new DirectoryNotFoundException(temporaryWorkingDirectory);
            }

            // Capture the old directory before changing it, or Dispose would have nothing to
            // restore.
            _oldWorkingDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(temporaryWorkingDirectory);
        }

        public void Dispose()
        {
            // A repeated Dispose is a no-op, so the old directory is restored only once.
            if (_disposed)
            {
                return;
            }

            Directory.SetCurrentDirectory(_oldWorkingDirectory);
            _disposed = true;
        }

        /// <summary>
        /// Returns true only for a non-empty path to an existing directory. A null, empty or
        /// missing path returns false after logging a reason.
        /// </summary>
        public static bool IsValidPath(string apiPath)
        {
            if (string.IsNullOrEmpty(apiPath))
            {
                LoggerSingleton.Instance.AddMessage("Api path is empty. Set a valid directory in the settings.", LoggerPriority.High);
                return false;
            }

            if (Directory.Exists(apiPath))
            {
                return true;
            }

            LoggerSingleton.Instance.AddMessage("Api directory does not exist. Set a valid directory.", LoggerPriority.High);
            return false;
        }
    }
}
