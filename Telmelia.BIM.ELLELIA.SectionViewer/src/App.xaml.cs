using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Process;
using System.Windows;

namespace Telmelia.BIM.ELLELIA.SectionViewer
{
	public partial class App : Application
	{
		/// <summary>
		/// The exit code of the launcher becomes the process exit code, so the whole program runs
		/// inside startup and then shuts down.
		/// </summary>
		protected override void OnStartup(StartupEventArgs e)
		{
			// The logger has no file sink: the log stays in memory and the launcher exports it on a crash.
			LoggerSingleton.Instance.LogModes.Add(LogMode.None);

			Launcher launcher = new Launcher(ArgumentReader.CreateFromEnvironment());

			int exitCode = launcher.Execute();

			Shutdown(exitCode);
		}
	}
}
