/*
 * Writes the global logger's contents to a new crash report file and, if asked, shows a localized
 * dialog naming that file. The whole method swallows every exception and breaks into an attached
 * debugger instead. Calls made from catch blocks therefore never throw a second time.
 */
using System;
using System.Text;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Logging.IO;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;

namespace Telmelia.BIM.Revit.PluginHandler
{
    public static class PluginHandlerCrashReporter
    {
        public static void CreateCrashReport(bool displayMessage)
        {
            try
            {
                string crashReportFilename = EnvironmentPathManager.CreateCrashReportFilename();
                Logger logger = LoggerSingleton.Instance;
                LoggerExporter.ExportToFile(crashReportFilename, logger);

                // The report file is written even when no dialog is shown; both Revit startup and
                // shutdown call this with false.
                if (displayMessage == false)
                {
                    return;
                }

                // The message is two translated lines separated by a blank line, followed by the
                // report path on its own line.
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(TranslationSingleton.Instance.Tx(@"Es ist ein schwerwiegender Fehler aufgetreten!", 1000, 408));
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(TranslationSingleton.Instance.Tx(@"Ein Fehlerbericht wurde geschrieben:", 1000, 409));
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(crashReportFilename);
                EnhancedMessageBoxViewFactory.ShowDialog(stringBuilder.ToString(), false);
            }
            catch
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }
    }
}
