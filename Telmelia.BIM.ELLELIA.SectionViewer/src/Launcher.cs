/*
 * Runs the viewer. Execute reads the ErrorOut, DebugSession and LaunchConsole switches, can open a
 * console, and calls RunProgram. RunProgram takes the database directory from the Databases
 * argument or a folder dialog, loads every database in it, and shows the main window with a
 * preselected container and suite. Outside a debug session, any exception from RunProgram is
 * logged, the in-memory log is written to a file, and that file is opened in Notepad. Execute
 * returns one of three exit codes, which App passes to Shutdown.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.SectionViewer.ViewModels;
using Telmelia.BIM.ELLELIA.SectionViewer.Views;
using Telmelia.BIM.Shared;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Logging.IO;
using Telmelia.BIM.Shared.NativeMethods;
using Telmelia.BIM.Shared.Process;
using Telmelia.BIM.Shared.Windows.MVVM;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Telmelia.BIM.ELLELIA.SectionViewer
{
	public sealed class Launcher
	{
		private readonly ArgumentReader _argumentReader;

		/// <summary>
		/// Exit codes: -1 when an exception was caught, 0 after the window was shown, and 1 when no
		/// directory was chosen or the directory held no database.
		/// </summary>
		private const int ExitCodeFailed = -1;
		private const int ExitCodeSucceeded = 0;
		private const int ExitCodeCancelled = 1;

		public Launcher(ArgumentReader argumentReader)
		{
			_argumentReader = argumentReader ?? throw new ArgumentNullException(nameof(argumentReader));
		}

		public int Execute()
		{
			string? errorOut = _argumentReader.GetStringParameter("ErrorOut");
			// DebugSession defaults to whether a debugger is attached, so under a debugger
			// exceptions are not caught and the debugger stops where they are thrown.
			bool debugSession = _argumentReader.GetBoolParameter("DebugSession", Debugger.IsAttached);
			bool launchConsole = _argumentReader.GetBoolParameter("LaunchConsole", false);

			if (launchConsole)
				Kernel32NativeMethods.AllocConsole();

			int exitCode;

			if (debugSession)
			{
				exitCode = RunProgram();
			}
			else
			{
				try
				{
					exitCode = RunProgram();
				}
				catch (Exception exception)
				{
					exitCode = ExitCodeFailed;

					LoggerSingleton.Instance.AddException(exception);

					// ValidDirectory only checks that the parent folder of ErrorOut exists; when
					// ErrorOut is missing, empty or in a missing folder, the log goes to a new
					// temporary file instead.
					if (!ValidDirectory(errorOut))
						errorOut = Path.GetTempFileName();

					LoggerExporter.ExportToFile(errorOut, LoggerSingleton.Instance);

					OpenTextFile(errorOut);
				}
			}

			if (launchConsole)
				Kernel32NativeMethods.FreeConsole();

			return exitCode;
		}

		private int RunProgram()
		{
			bool logDatabaseQueries = _argumentReader.GetBoolParameter("LogDatabaseQueries", false);

			if (!TryGetOrSelectDirectory(_argumentReader.GetStringParameter("Databases"), out string? directory))
				return ExitCodeCancelled;

			string? selectedDataAccessorContainerIdParameter = _argumentReader.GetStringParameter("SelectedDataAccessorContainerId");
			// A missing or unparsable id becomes null and is passed to Select as it is;
			// SelectedSuiteId below follows the same rule with int.TryParse.
			Guid? selectedDataAccessorContainerId = selectedDataAccessorContainerIdParameter is not null && Guid.TryParse(selectedDataAccessorContainerIdParameter, out Guid guid) ? (Guid?)guid : null;
			string? selectedSuiteIdParameter = _argumentReader.GetStringParameter("SelectedSuiteId");
			int? selectedSuiteId = selectedSuiteIdParameter is not null && int.TryParse(selectedSuiteIdParameter, out int id) ? (int?)id : null;

			DataAccessorContainerGroupFactory databaseSetFactory = new DataAccessorContainerGroupFactory(logDatabaseQueries);

			// The group is disposed when this block exits, which happens after ViewFactory.Show
			// returns.
			using (DataAccessorContainerGroup dataAccessorContainerGroup = databaseSetFactory.CreateFromDirectory(directory))
			{
				if (dataAccessorContainerGroup.DataAccessorContainers.Count <= 0)
				{
					MessageBox.Show($"There is no database in the directory '{directory}'.");

					return ExitCodeCancelled;
				}

				SectionViewerViewModel sectionViewerViewModel = new SectionViewerViewModel();

				sectionViewerViewModel.Rebuild(dataAccessorContainerGroup);
				sectionViewerViewModel.Select(selectedDataAccessorContainerId, selectedSuiteId);

				ViewFactory.Show<SectionViewerView>(sectionViewerViewModel);

				return ExitCodeSucceeded;
			}
		}

		private static bool TryGetOrSelectDirectory(string? parameter, out string? directory)
		{
			if (!string.IsNullOrEmpty(parameter))
			{
				directory = Path.GetFullPath(parameter);

				return true;
			}

			using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
			{
				// The dialog opens in the folder holding this assembly, or with an empty selection
				// when no directory part can be taken from its location.
				folderDialog.SelectedPath = Path.GetDirectoryName(typeof(Launcher).Assembly.Location) ?? string.Empty;

				if (folderDialog.ShowDialog() != DialogResult.OK)
				{
					directory = default;

					return false;
				}

				directory = Path.GetFullPath(folderDialog.SelectedPath);

				return true;
			}
		}

		private static void OpenTextFile(string filename)
		{
			ProcessStartInfo processInfo = new ProcessStartInfo("notepad", filename)
			{
				WindowStyle = ProcessWindowStyle.Normal,
				CreateNoWindow = true,
				UseShellExecute = true
			};

			using Process? process = new Process { StartInfo = processInfo };
			process.Start();
		}

		/// <summary>
		/// True when the name is not empty and the folder that would contain the file exists; the
		/// file itself need not exist.
		/// </summary>
		private static bool ValidDirectory(string? filename)
		{
			return !string.IsNullOrEmpty(filename) && Directory.Exists(Path.GetDirectoryName(filename));
		}
	}
}
