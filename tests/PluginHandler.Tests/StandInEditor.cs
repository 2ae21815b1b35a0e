using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    /// <summary>
    /// Stands in for the ELLELIA editor (a WPF program, which doesn't run here): a shell script at the place the
    /// plug-in XML names (%ProgramFiles%\NORDATOR\ELLELIA\Telmelia.BIM.ELLELIA.exe, with ProgramFiles pointed at a
    /// temporary folder) that records its arguments and the input file it is given, exports the archive the test
    /// prepared where the plug-in asks for it, and ends with the exit code the test sets.
    /// </summary>
    internal sealed class StandInEditor : IDisposable
    {
        private const string Script = @"#!/bin/sh
dir=$(dirname ""$0"")
: > ""$dir/arguments.txt""
for argument in ""$@""; do
  printf '%s\n' ""$argument"" >> ""$dir/arguments.txt""
  case ""$argument"" in
    EXPORTFILEARCHIVE\?*) [ -f ""$dir/export.ellelia"" ] && cp ""$dir/export.ellelia"" ""${argument#EXPORTFILEARCHIVE?}"" ;;
    ELLELIAIN\?*) cp ""${argument#ELLELIAIN?}"" ""$dir/input.xml"" ;;
  esac
done
exit $(cat ""$dir/exitcode"" 2>/dev/null || echo 0)
";

        private readonly string _programFiles = Path.Combine(Path.GetTempPath(), "PluginHandlerTests_" + Guid.NewGuid().ToString("N"));
        private readonly string _previousProgramFiles = Environment.GetEnvironmentVariable("ProgramFiles");

        public StandInEditor(string exportArchive, int exitCode = 0)
        {
            Directory.CreateDirectory(EditorDirectory);
            var executable = Path.Combine(EditorDirectory, "Telmelia.BIM.ELLELIA.exe");
            File.WriteAllText(executable, Script);
            using (var chmod = Process.Start(new ProcessStartInfo("chmod", $"+x \"{executable}\"") { UseShellExecute = false }))
            {
                chmod.WaitForExit();
            }

            if (exportArchive != null)
                File.Copy(exportArchive, Path.Combine(EditorDirectory, "export.ellelia"));
            File.WriteAllText(Path.Combine(EditorDirectory, "exitcode"), exitCode.ToString());
            Environment.SetEnvironmentVariable("ProgramFiles", _programFiles);
        }

        private string EditorDirectory => Path.Combine(_programFiles, "NORDATOR", "ELLELIA");

        /// <summary>The arguments the editor was started with, by name (the plug-in writes them as NAME?value).</summary>
        public IReadOnlyDictionary<string, string> Arguments
        {
            get
            {
                var arguments = new Dictionary<string, string>();
                foreach (var line in File.ReadAllLines(Path.Combine(EditorDirectory, "arguments.txt")))
                {
                    var split = line.IndexOf('?');
                    arguments.Add(line.Substring(0, split), line.Substring(split + 1));
                }

                return arguments;
            }
        }

        /// <summary>The input file the editor was given (ELLELIAIN), as it was when the editor ran.</summary>
        public string Input => File.ReadAllText(Path.Combine(EditorDirectory, "input.xml"));

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ProgramFiles", _previousProgramFiles);
            Directory.Delete(_programFiles, true);
        }
    }
}
