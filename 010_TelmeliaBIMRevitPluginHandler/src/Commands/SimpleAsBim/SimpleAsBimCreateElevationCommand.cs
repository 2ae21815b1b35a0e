/*
 * Builds the command line for an external executable, runs it and blocks until it exits, then
 * reads the single elevation it exported to a temporary archive. Both temporary paths are created
 * before the launch so the process knows where to write and this method knows where to read. After
 * the archive is read and deleted, a selection dialog lets the user confirm hosting, category and
 * sill height. Those choices and the placement settings go into one work provider, which the
 * family generator places. Availability depends only on whether the active view allows element
 * placement.
 */
using System;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels;
using Telmelia.BIM.Revit.Dialogs.ElementSelection.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.PluginHandler.ElementSelection;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim
{
  public sealed class SimpleAsBimCreateElevationCommand : IForwardedCommand
  {
    /// <summary>
    /// Returns Failed when the process could not be started or awaited (null) or exited with a
    /// positive code, and Cancelled when the dialog is not confirmed. Any negative exit code throws
    /// instead, so only exit code 0 goes on to import: 3 gives Failed, -1 gives an exception.
    /// </summary>
    public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
    {
      if (parameter == null)
        throw new ArgumentNullException("parameter");

      // Render the external requester
      var argumentWriter = SimpleAsBimEnvironment.CreateArgumentWriter(parameter.UiApplication.Application.Language);

      // 1. Create error output for debugging. Not required, but helps if sth. does not work.
      var errorOutFilename = Core.Environment.EnvironmentPathManager.CreateUniqueTempFilename();
      // The log path is registered before the launch so the exception for a negative exit code can
      // point the user to it.
      argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.ErrorOut, errorOutFilename);

      // 2. Create output filename
      var outFilename = Core.Environment.EnvironmentPathManager.CreateUniqueTempFilename("ellelia");
      // The process writes its result to this path, and it is read back and deleted after the
      // process exits.
      argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.ExportFileArchive, outFilename);

      // 3. Add customization data directory, if exists
      string customization;
      // Optional values are forwarded only when the command configuration contains them, with
      // environment variables expanded so the process receives a resolved path.
      if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Customization, out customization))
        argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Customization, Environment.ExpandEnvironmentVariables(customization));

      // 4. Add databases, if they exist
      string database;
      if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Database, out database))
        argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Database, Environment.ExpandEnvironmentVariables(database));

      // 5. Add databases, if they exist
      string databases;
      // Database and Databases are separate keys, so both are forwarded when both are configured.
      if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Databases, out databases))
        argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Databases, Environment.ExpandEnvironmentVariables(databases));

      // 6. Launch ...
      var result = SimpleAsBimEnvironment.LaunchProcess(Environment.ExpandEnvironmentVariables(parameter.CommandArguments[SimpleAsBimEnvironment.CommandArguments.ExecutableFile]), argumentWriter);
      // A null result comes from LaunchProcess when the launch or the wait failed.
      if (!result.HasValue || result.Value > 0)
        return new ForwardedCommandResult(Result.Failed);

      if (result.Value < 0)
        throw new Exception(parameter.EnvironmentInformation.Distribution + " stopped working. Logs written to '" + errorOutFilename + "'.");

      // 7. Read Output data and process it further until the end
      using (var tempFile = new ElleliaProjectImporter().ReadFromFile(outFilename))
      {
        // 8. File is read. Delete
        if (System.IO.File.Exists(outFilename))
          System.IO.File.Delete(outFilename);

        // 9. If we have more than one here, something went wrong
        var singleElevation = tempFile.Content.Single();

        // 10. Request necessary creation infos from user
        var isElementPinned = parameter.EnvironmentSettings.PinElementSettings.IsPinned;
        // These settings are read once here and passed unchanged to the work provider, so the
        // dialog does not change them.
        var isPlacementMatching = parameter.EnvironmentSettings.PlacementSettings.UseMatchPlacement;
        var parameterGroupFactory = new ParameterDescriptionGroupFactory(parameter.UiApplication.ActiveUIDocument.Document.DisplayUnitSystem);
        var importViewModel = new ElementSelectionImportViewModel(false, parameterGroupFactory, parameter.EnvironmentSettings);
        // Content.Single() above has already thrown unless exactly one elevation was exported, so
        // this list and the dialog hold one element.
        var importElements = tempFile.Content.Select(elevation => importViewModel.CreateElement(elevation)).ToList();
        importViewModel.ApplyFrom(importElements);
        // Returning here leaves the using block, which disposes the imported data even though no
        // element is created.
        if (!ViewFactory.Create<ElementSelectionView>(importViewModel).ShowDialog(parameter.UiApplication.MainWindowHandle))
          return new ForwardedCommandResult(Result.Cancelled);

        // The placement values come from the user's dialog choices, not from the imported
        // elevation.
        var activeElement = importViewModel.Elements.Single();
        var activeHostingBehavior = activeElement.ElementHosting.SelectedItem.HostingBehavior;
        var activeClassification = activeElement.ElementCategory.SelectedItem.Classification;
        var activeSillHeight = activeElement.ElementCategory.SelectedItem.SillHeight.Value;

        // 11. Build User Placement Work Configuration
        var workProvider = new SimpleAsBimUserPlacementElevationWorkProvider(singleElevation, parameter.UiApplication.ActiveUIDocument,
          activeHostingBehavior, activeClassification, activeSillHeight, isElementPinned, isPlacementMatching);

        // 12. Generate and forward result
        return new ForwardedCommandResult(new ElevationFamilyGenerator(
          parameter.UiApplication.ActiveUIDocument.Document, parameter.UiApplication.MainWindowHandle,
          parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation)
          .Generate(new IElevationWorkProvider[] { workProvider })
          ? Result.Succeeded : Result.Failed);
      }
    }

    public bool IsCommandAvailable(ForwardedCommandParameter parameter)
    {
      if (parameter == null)
        throw new ArgumentNullException("parameter");

      // Null-conditional access passes null to the validator when there is no active UI document,
      // instead of throwing here.
      return ViewPlacementValidator.IsElementPlacementAllowed(parameter.UiApplication?.ActiveUIDocument?.ActiveView);
    }
  }
}
