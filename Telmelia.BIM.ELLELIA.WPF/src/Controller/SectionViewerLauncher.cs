/*
 * Starts the section viewer as a separate process and passes it the database directory, plus an
 * optional preselection, on its command line. The executable is taken to lie at the path of the
 * assembly holding Launcher, with the extension changed to exe, and ProcessLauncher's result is
 * returned.
 */
using System;
using System.IO;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Process;
using Telmelia.BIM.ELLELIA.SectionViewer;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public static class SectionViewerLauncher
    {
        public static bool Run(string databaseDirectory, Guid? selectedDataAccessorContainerId = null, int? selectedSuiteId = null)
        {
            if (databaseDirectory == null)
            {
                throw new ArgumentNullException(nameof(databaseDirectory));
            }
            
            string launchAssemblyPath = Path.ChangeExtension(typeof(Launcher).Assembly.Location, "exe");
            
            ProcessLauncher launcher = new ProcessLauncher(LoggerSingleton.Instance);

            ArgumentWriter argumentWriter = new ArgumentWriter('?');
            argumentWriter.AddStringParameter("Databases", databaseDirectory);
            
            // Optional values that are null are left out of the arguments entirely, and the Guid
            // is written in braces through format B.
            if (selectedDataAccessorContainerId.HasValue)
            {
                argumentWriter.AddStringParameter("SelectedDataAccessorContainerId", selectedDataAccessorContainerId.Value.ToString("B"));
            }
            
            if (selectedSuiteId.HasValue)
            {
                argumentWriter.AddStringParameter("SelectedSuiteId", selectedSuiteId.Value.ToString());
            }
            
            return launcher.Launch(launchAssemblyPath, argumentWriter);
        }
    }
}
