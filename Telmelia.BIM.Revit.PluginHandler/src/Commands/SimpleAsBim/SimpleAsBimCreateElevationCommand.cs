/*
 * Creates a new elevation by running an external executable and placing what it returns. The
 * argument writer is filled with the language, a log path and an archive path, plus any optional
 * customization and database arguments, before the process is started. A zero exit code leads on
 * to reading the archive, whose single elevation is shown to the user in a selection dialog. The
 * user's choices of hosting, category, sill height and shape then go, with the environment
 * settings, into a placement work provider. The family generator runs that provider, and its
 * result becomes the command result.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Shared.Process;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim
{
	public sealed class SimpleAsBimCreateElevationCommand : IForwardedCommand
	{
		[NotNull]
		public ForwardedCommandResult Execute([CanBeNull] ForwardedCommandParameter parameter)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException(nameof(parameter));
			}

			var argumentWriter = SimpleAsBimEnvironment.CreateArgumentWriter(parameter.UiApplication.Application.Language);

			// The process writes its logs here; the same path is quoted in the exception below, so
			// a crash can be traced.
			var errorOutPath = EnvironmentPathManager.CreateUniqueTempFilename();
			argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.ErrorOut, errorOutPath);

			// The executable writes its result archive to this path, which is read back once the
			// process has exited.
			var exportFileArchivePath = EnvironmentPathManager.CreateUniqueTempFilename("ellelia");
			argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.ExportFileArchive, exportFileArchivePath);

			// Optional keys are forwarded only when configured, with environment variables
			// expanded, so a value such as %APPDATA%\x reaches the process as a full path.
			if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Customization, out var customization))
			{
				argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Customization, Environment.ExpandEnvironmentVariables(customization));
			}

			if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Database, out var database))
			{
				argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Database, Environment.ExpandEnvironmentVariables(database));
			}

			if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Databases, out var databases))
			{
				argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Databases, Environment.ExpandEnvironmentVariables(databases));
			}

			// The executable key is read without a presence check, unlike the optional keys above,
			// so it must be configured. This call blocks until the process ends.
			var exitCode = SimpleAsBimEnvironment.LaunchProcess(
				Environment.ExpandEnvironmentVariables(parameter.CommandArguments[SimpleAsBimEnvironment.CommandArguments.ExecutableFile]),
				argumentWriter);

			// A null result means the launch or the wait failed, and a positive code aborts
			// quietly. For example, exit 1 gives Abort, exit -1 throws below, and exit 0 continues
			// to the import.
			if (!exitCode.HasValue ||
				exitCode.Value > 0)
			{
				return new ForwardedCommandResult(ResponseResult.Abort);
			}

			if (exitCode.Value < 0)
			{
				throw new Exception($"{parameter.EnvironmentInformation.Distribution} stopped working. Logs written to '{errorOutPath}'.");
			}

			// The temp archive is deleted straight after it is read, so it is removed even when
			// the user later cancels or generation fails.
			using (var archive = new ElleliaProjectImporter().ReadFromFile(exportFileArchivePath))
			{
				if (File.Exists(exportFileArchivePath))
				{
					File.Delete(exportFileArchivePath);
				}

				// Single throws unless the archive holds exactly one elevation, so the create flow
				// supports only one element per run.
				var elevation = archive.Content.Single();

				// Parameter values in the dialog are formatted in the active document's display
				// unit system.
				var parameterDescriptionGroupFactory = new ParameterDescriptionGroupFactory(parameter.UiApplication.ActiveUIDocument.Document.DisplayUnitSystem);

				var importViewModel = new ElementSelectionImportViewModel(false, parameterDescriptionGroupFactory, parameter.EnvironmentSettings);
				var elements = archive.Content
					.Select(importedElevation => importViewModel.CreateElement(importedElevation))
					.ToList();

				importViewModel.ApplyFrom(elements);

				// If the dialog returns false, the command returns Cancel and nothing is
				// generated.
				var dialogResult = ShowElementSelection(importViewModel, parameter.UiApplication.MainWindowHandle);

				if (!dialogResult)
				{
					return new ForwardedCommandResult(ResponseResult.Cancel);
				}

				// The element as edited in the dialog supplies hosting, classification, sill
				// height and shape, which override what the archive delivered.
				var element = importViewModel.Elements.Items.Single();

				var elementHosting = element.ElementHosting.SelectedItem.Tag;
				var classification = element.ElementCategory.SelectedItem.Classification;

				var sillHeight = element.ElementCategory.SelectedItem.SillHeight.Value;

				var pinElements = parameter.EnvironmentSettings.PinElements;
				var transferParameter = parameter.EnvironmentSettings.TransferParameters;
				var useMatchPlacement = parameter.EnvironmentSettings.UseMatchPlacement;

				// Shape comes from the user's choice in the dialog, while the work plane comes
				// from the imported elevation.
				var elevationWorkSettings = new ElevationWorkSettings(element.ElementShape.SelectedItem.Tag, element.Elevation.ElevationWorkPlane);

				var provider = new SimpleAsBimUserPlacementElevationWorkProvider(elevation, elevationWorkSettings, parameter.UiApplication.ActiveUIDocument, elementHosting, classification, sillHeight, pinElements, transferParameter, useMatchPlacement);

				return new ForwardedCommandResult(new ElevationFamilyGenerator(
						parameter.UiApplication.ActiveUIDocument.Document,
						parameter.UiApplication.MainWindowHandle,
						parameter.ConfigurationKey,
						parameter.EnvironmentSettings,
						parameter.EnvironmentInformation)
					.Generate(new IElevationWorkProvider[] { provider }));
			}
		}

		/// <summary>
		/// The selection dialog is a WPF window, shown from a method of its own: a host without WPF (Mono) still
		/// runs the job up to it.
		/// </summary>
		private static bool ShowElementSelection(ElementSelectionImportViewModel importViewModel, IntPtr mainWindowHandle)
		{
			return ViewFactory.Create<ElementSelectionView>(importViewModel).ShowDialog(mainWindowHandle);
		}

		/// <summary>
		/// A null parameter throws. A missing application or document passes a null view to the
		/// validator, which decides availability.
		/// </summary>
		public bool IsCommandAvailable([CanBeNull] ForwardedCommandParameter parameter)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException(nameof(parameter));
			}

			return ViewPlacementValidator.IsElementPlacementAllowed(parameter.UiApplication?.ActiveUIDocument?.ActiveView);
		}
	}
}
