/*
 * Writes text into a temporary file and opens it with the code command. The file goes into a fixed
 * subfolder of the temp directory and is named after the local time down to milliseconds. The
 * given extension is passed without its dot.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public static class VsCodeLauncher
    {
        public static bool OpenText(string fileContent, string fileExtension)
        {
            return OpenText(fileContent, fileExtension, out _);
        }
        
        public static bool OpenText(string fileContent, string fileExtension, out string filename)
        {
            if (fileContent == null)
            {
                throw new ArgumentNullException(nameof(fileContent));
            }
            
            if (fileExtension == null)
            {
                throw new ArgumentNullException(nameof(fileExtension));
            }

            string tempDirectory = Path.Combine(Path.GetTempPath(), "SimpleAsBIM");
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(tempDirectory);

            filename = Path.Combine(tempDirectory, $"{DateTime.Now:yyyy-MM-dd--hh-mm-ss-fff}.{fileExtension}");

            File.WriteAllText(filename, fileContent);

            // The path is quoted so that spaces in it reach the command as one argument; filename
            // is set even when starting fails.
            Process process = new Process {StartInfo = new ProcessStartInfo("code", "\"" + filename + "\"") {
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                UseShellExecute = true
            }};
            
            return process.Start();
        }
    }
}
