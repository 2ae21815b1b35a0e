/*
 * Writes the global logger's contents to a new crash report file and, when asked, tells the user
 * in a translated dialog, adding the file path only if the write succeeded. The return value
 * reports whether the file was written. Any exception, including one from the dialog, yields false
 * and breaks into an attached debugger.
 */
using System;
using System.Diagnostics;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Logging.IO;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class PluginHandlerCrashReporter
    {
        public static bool TryCreateCrashReport(bool displayMessage)
        {
            try
            {
                LoggerExporter loggerExporter = new LoggerExporter();
                string crashReportFilename = EnvironmentPathManager.CreateCrashReportFilename();
                Logger crashLog = LoggerSingleton.Instance;
                bool crashReportWritten = loggerExporter.ExportToFile(crashReportFilename, crashLog);

                // Silent callers, such as application startup and shutdown, get only the write
                // result.
                if (!displayMessage) { return crashReportWritten; }
                var caption = GlobalTranslation.Instance.Tx("Schwerwiegender Fehler", 1000, 407);
                var text = GlobalTranslation.Instance.Tx("Es ist ein schwerwiegender Fehler aufgetreten!", 1000, 408);
                if (crashReportWritten) { text += Environment.NewLine + Environment.NewLine + GlobalTranslation.Instance.Tx("Ein Fehlerbericht wurde geschrieben:", 1000, 409) + Environment.NewLine + crashReportFilename; }
                EnhancedMessageBoxViewFactory.ShowDialog(text, caption, false);
                return crashReportWritten;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch
#pragma warning restore CA1031 // Do not catch general exception types
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                return false;
            }
        }
    }
}
