/*
 * Shared helpers for the two elevation commands. CreateArgumentWriter pre-fills the writer with
 * debug flags and the host language. LaunchProcess runs the executable and blocks until it ends,
 * returning its exit code or null. CommandArguments holds the keys read from a command's
 * configured arguments. ProcessArguments holds the names written to the launched process.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Shared.Process;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim
{
	public static class SimpleAsBimEnvironment
	{
		[NotNull]
		public static ArgumentWriter CreateArgumentWriter(LanguageType applicationLanguage)
		{
			var argumentWriter = new ArgumentWriter('?');

			// Debug and query-logging flags are sent only while a debugger is attached to the host
			// process.
			if (Debugger.IsAttached)
			{
				argumentWriter.AddBoolParameter(ProcessArguments.DebugSession, true);
				argumentWriter.AddBoolParameter(ProcessArguments.LogDatabaseQueries, true);
			}

			// The host language is passed as a culture name, such as en-US, taken from
			// CultureInfo.Name.
			var cultureInfo = LanguageTypeConverter.ToCultureInfo(applicationLanguage);
			argumentWriter.AddStringParameter(ProcessArguments.Language, cultureInfo.Name);

			return argumentWriter;
		}

		/// <summary>
		/// Throws before anything starts if an argument is null or the file is missing. Returns
		/// null if launching or waiting fails, and otherwise returns the launcher's ProcessResult,
		/// which the commands read as an exit code.
		/// </summary>
		public static int? LaunchProcess(
			[NotNull]
			string executableFile,
			[NotNull]
			ArgumentHelper argumentHelper)
		{
			if (executableFile == null)
			{
				throw new ArgumentNullException(nameof(executableFile));
			}

			if (argumentHelper == null)
			{
				throw new ArgumentNullException(nameof(argumentHelper));
			}

			if (!File.Exists(executableFile))
			{
				throw new FileNotFoundException($"Path of executable could not be found at '{executableFile}'.");
			}

			// The launch and the wait run on a pool thread while the calling thread polls. If the
			// task faults, task.Result below rethrows the fault wrapped in an AggregateException.
			var task = Task.Run<int?>(() =>
			{
				using (var processLauncher = new ProcessLauncher())
				{
					if (!processLauncher.Launch(executableFile, argumentHelper) ||
						!processLauncher.WaitForExit())
					{
						return null;
					}

					return processLauncher.ProcessResult;
				}
			});

			// Each poll sleeps one second, so the caller always waits at least a second and may
			// see the result up to about a second after the process ends.
			do
			{
				Thread.Sleep(1000);
			} while (!task.IsCompleted && !task.IsFaulted && !task.IsCanceled);

			return task.Result;
		}

		/// <summary>
		/// These are keys in the command's configured argument dictionary; the commands expand
		/// environment variables in their values.
		/// </summary>
		public static class CommandArguments
		{
			[NotNull]
			public static string ExecutableFile
			{
				get { return "ELLELIAExecutableFile"; }
			}

			[NotNull]
			public static string Customization
			{
				get { return "ELLELIACustomization"; }
			}

			[NotNull]
			public static string Database
			{
				get { return "ELLELIADatabase"; }
			}

			[NotNull]
			public static string Databases
			{
				get { return "ELLELIADatabases"; }
			}
		}

		/// <summary>
		/// Most names come from nameof, so renaming a property changes the argument name the
		/// executable receives. InputFile is a fixed literal that does not match its property name.
		/// </summary>
		[SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
		public static class ProcessArguments
		{
			[NotNull]
			public static string DebugSession
			{
				get { return nameof(DebugSession); }
			}

			[NotNull]
			public static string LogDatabaseQueries
			{
				get { return nameof(LogDatabaseQueries); }
			}

			[NotNull]
			public static string Language
			{
				get { return nameof(Language); }
			}

			[NotNull]
			public static string ErrorOut
			{
				get { return nameof(ErrorOut); }
			}

			[NotNull]
			public static string ExportFileArchive
			{
				get { return nameof(ExportFileArchive); }
			}

			[NotNull]
			public static string InputFile
			{
				get { return "ElleliaIn"; }
			}

			[NotNull]
			public static string ElementWidth
			{
				get { return nameof(ElementWidth); }
			}

			[NotNull]
			public static string ElementHeight
			{
				get { return nameof(ElementHeight); }
			}

			[NotNull]
			public static string Customization
			{
				get { return nameof(Customization); }
			}

			[NotNull]
			public static string Database
			{
				get { return nameof(Database); }
			}

			[NotNull]
			public static string Databases
			{
				get { return nameof(Databases); }
			}
		}
	}
}
