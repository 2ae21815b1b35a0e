/*
 * Replaces the one selected fenestration instance with a fresh result from the external
 * executable, without any selection dialog. The selected instance's origin decides what the
 * process is given: an origin with stored grid XML gets it as a temporary input file; an origin of
 * the LogiKal type is refused with a message; any other origin gets only the width and height.
 * After the process exits, the input file is removed. The exit code is then judged as in the
 * create command, and the archive's single elevation is given, with the original instance, to a
 * replace work provider for the family generator. IsCommandAvailable checks the selection
 * conditions beforehand, so that Execute's Single calls can succeed.
 */
using System.IO;
using System.Linq;
using System;
using JetBrains.Annotations;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Shared.Process;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim
{
	public sealed class SimpleAsBimEditElevationCommand : IForwardedCommand
	{
		[NotNull]
		public ForwardedCommandResult Execute([CanBeNull] ForwardedCommandParameter parameter)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException(nameof(parameter));
			}

			var argumentWriter = SimpleAsBimEnvironment.CreateArgumentWriter(parameter.UiApplication.Application.Language);

			var errorOutPath = EnvironmentPathManager.CreateUniqueTempFilename();
			argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.ErrorOut, errorOutPath);

			var exportFileArchivePath = EnvironmentPathManager.CreateUniqueTempFilename("ellelia");
			argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.ExportFileArchive, exportFileArchivePath);

			// A path is always reserved, but it is written and passed to the process only in the
			// grid XML case; the delete further on checks whether the file exists.
			var inputFilePath = EnvironmentPathManager.CreateUniqueTempFilename();

			// Single throws unless the selection holds exactly one FamilyInstance. If collection
			// fails, an exception is thrown before any process starts.
			if (!FenestrationElementCollector.TryCollect(
					parameter.UiApplication.ActiveUIDocument.Selection.GetElementIds()
						.Select(parameter.UiApplication.ActiveUIDocument.Document.GetElement)
						.OfType<Autodesk.Revit.DB.FamilyInstance>()
						.Single(),
					out var replacingElement))
			{
				throw new Exception("Unable to gather informations about selected elevation.");
			}

			// Case order matters. An origin of this type whose GridXml is empty falls through to
			// default and sends dimensions instead. A null origin matches no type pattern and also
			// goes to default.
			switch (replacingElement.ElementOrigin)
			{
				case SimpleAsBimElementOrigin origin when !string.IsNullOrEmpty(origin.GridXml):
					argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.InputFile, inputFilePath);
					File.WriteAllText(inputFilePath, origin.GridXml);
					break;
				case LogiKalElementOrigin _:
					// A detailed position is refused here with Cancel, before any argument or file
					// work reaches the process.
					EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Diese Position wurde bereits detailliert und kann nicht bearbeitet werden."), false);
					return new ForwardedCommandResult(ResponseResult.Cancel);
				default:
					// Without stored grid data, the process receives only the current width and
					// height of the instance to start from.
					argumentWriter.AddDoubleParameter(SimpleAsBimEnvironment.ProcessArguments.ElementWidth, replacingElement.ElementWidth);
					argumentWriter.AddDoubleParameter(SimpleAsBimEnvironment.ProcessArguments.ElementHeight, replacingElement.ElementHeight);
					break;
			}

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

			var exitCode = SimpleAsBimEnvironment.LaunchProcess(
				Environment.ExpandEnvironmentVariables(parameter.CommandArguments[SimpleAsBimEnvironment.CommandArguments.ExecutableFile]),
				argumentWriter);

			// The input file is removed before the exit code is judged, so the Abort and exception
			// paths below do not leave it behind.
			if (File.Exists(inputFilePath))
			{
				File.Delete(inputFilePath);
			}

			// A null result or a positive exit code gives Abort; a negative code throws with the
			// log path; zero continues.
			if (!exitCode.HasValue ||
				exitCode.Value > 0)
			{
				return new ForwardedCommandResult(ResponseResult.Abort);
			}

			if (exitCode.Value < 0)
			{
				throw new Exception($"{parameter.EnvironmentInformation.Distribution} stopped working. Logs written to '{errorOutPath}'.");
			}

			using (var archive = new ElleliaProjectImporter().ReadFromFile(exportFileArchivePath))
			{
				if (File.Exists(exportFileArchivePath))
				{
					File.Delete(exportFileArchivePath);
				}

				// Single throws unless the archive holds exactly one elevation.
				var elevation = archive.Content.Single();

				var pinElements = parameter.EnvironmentSettings.PinElements;
				var transferParameter = parameter.EnvironmentSettings.TransferParameters;
				// The original instance is handed to the provider as the element to be replaced.
				var replacedElement = replacingElement.Source;

				// Shape and work plane are taken from the imported elevation itself, since no
				// dialog lets the user choose them.
				var elevationWorkSettings = new ElevationWorkSettings(elevation.ElevationShape, elevation.ElevationWorkPlane);

				var provider = new SimpleAsBimReplaceElevationWorkProvider(elevation, elevationWorkSettings, replacedElement, parameter.UiApplication.ActiveUIDocument.Document, pinElements, transferParameter);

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
		/// Returns false, rather than throwing, for a missing document, a selection count other
		/// than one, an element that is not a FamilyInstance, an Unknown classification or a view
		/// that does not allow replacement. Only a null parameter throws.
		/// </summary>
		public bool IsCommandAvailable([CanBeNull] ForwardedCommandParameter parameter)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException(nameof(parameter));
			}

			var activeUiDocument = parameter.UiApplication?.ActiveUIDocument;

			if (activeUiDocument?.Document == null)
			{
				return false;
			}

			var selectedElementIds = activeUiDocument.Selection.GetElementIds();

			if (selectedElementIds.Count != 1)
			{
				return false;
			}

			// SingleOrDefault cannot throw here, because the count check above leaves exactly one
			// id.
			var fenestrationElement = selectedElementIds
				.Select(activeUiDocument.Document.GetElement)
				.OfType<Autodesk.Revit.DB.FamilyInstance>()
				.SingleOrDefault();

			return fenestrationElement != null &&
			       FenestrationElementCollector.Classify(fenestrationElement) != ElementClassification.Unknown &&
			       ViewPlacementValidator.IsElementReplacementAllowed(activeUiDocument.ActiveView);
		}
	}
}
