/*
 * Holds the key names read from a command's configuration and the switch names passed to the
 * external process, plus two helpers. Commands first call CreateArgumentWriter to get a writer
 * preset with language and optional debug switches. They add their own switches and then call
 * LaunchProcess. LaunchProcess blocks the calling thread until the process has exited and returns
 * its exit code, or null when the launch or the wait failed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Shared.Process;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim
{
  public static class SimpleAsBimEnvironment
  {

    /// <summary>
    /// ExecutableFile is read with the dictionary indexer by the commands, so it must be
    /// configured; the other keys are looked up with TryGetValue and are optional.
    /// </summary>
    public static class CommandArguments
    {
      public static String ExecutableFile => "ELLELIAExecutableFile";

      public static String Customization => "ELLELIACustomization";

      public static String Database => "ELLELIADatabase";

      public static String Databases => "ELLELIADatabases";
    }

    public static class ProcessArguments
    {
      public static String DebugSession => "DebugSession";

      public static String LogDatabaseQueries => "LogDatabaseQueries";

      public static String Language => "Language";

      public static String ErrorOut => "ErrorOut";

      public static String ExportFileArchive => "ExportFileArchive";

      public static String InputFile => "ElleliaIn";

      public static String ElementWidth => "ElementWidth";

      public static String ElementHeight => "ElementHeight";

      public static String Customization => "Customization";

      public static String Database => "Database";

      public static String Databases => "Databases";
    }

    public static ArgumentWriter CreateArgumentWriter(LanguageType applicationLanguage)
    {
      // Define Parameters
      var argumentWriter = new ArgumentWriter('?');

      // Hook into ELLELIA Debug process
      if (Debugger.IsAttached)
      {
        // Debug switches are added only while a debugger is attached to the host process.
        argumentWriter.AddBoolParameter(ProcessArguments.DebugSession, true);
        argumentWriter.AddBoolParameter(ProcessArguments.LogDatabaseQueries, true);
      }

      // The host's UI language is turned into a culture, and its name, such as de-DE, is passed
      // on.
      var uiCulture = FamilyGeneration.Converter.LanguageTypeToCultureInfoConverter.Convert(applicationLanguage);
      argumentWriter.AddStringParameter(ProcessArguments.Language, uiCulture.Name);
      return argumentWriter;
    }

    public static int? LaunchProcess(string executableFile, ArgumentHelper argumentHelper)
    {
      if (executableFile == null) throw new ArgumentNullException(nameof(executableFile));
      if (argumentHelper == null) throw new ArgumentNullException(nameof(argumentHelper));

      // Checking the path first fails fast, before any background task is started.
      if (!File.Exists(executableFile))
        throw new FileNotFoundException("Path of executable could not be found at '" + executableFile + "'.");

      // Launch external executable
      var processTask = Task.Run<int?>(() =>
      {
        using (var processLauncher = new ProcessLauncher())
        {
          // Returning null for a failed launch or wait keeps those cases apart from a real exit
          // code.
          if (!processLauncher.Launch(executableFile, argumentHelper))
            return null;
          if (!processLauncher.WaitForExit())
            return null;

          return processLauncher.ProcessResult;
        }
      });
      // Polling in one-second steps means the call returns up to about a second after the process
      // exits; if the task faulted, reading Result rethrows the error as an AggregateException.
      do
        Thread.Sleep(1000);
      while (!processTask.IsCompleted && !processTask.IsFaulted && !processTask.IsCanceled);

      // Analyzer results
      return processTask.Result;
    }
  }
}
