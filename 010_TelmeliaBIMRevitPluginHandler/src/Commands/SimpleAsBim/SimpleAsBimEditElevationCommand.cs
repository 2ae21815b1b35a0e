using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Telmelia.BIM.Revit.Core.Exchange.ELLELIA;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Dialogs.OptionsDialog.ViewModels;
using Telmelia.BIM.Revit.Dialogs.OptionsDialog.Views;
using Telmelia.BIM.Revit.Dialogs.Shared;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Shared.Windows.MVVM;
using Environment = System.Environment;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.SimpleAsBim
{
  /// <summary>
  /// Opens the selected window element in the external program and replaces it with the elevation
  /// it returns.
  /// </summary>
  public sealed class SimpleAsBimEditElevationCommand : IForwardedCommand
  {
    public ForwardedCommandResult Execute(ForwardedCommandParameter parameter)
    {
      if (parameter == null)
        throw new ArgumentNullException("parameter");

      // Render the external requester
      var argumentWriter = SimpleAsBimEnvironment.CreateArgumentWriter(parameter.UiApplication.Application.Language);

      // 1. Create error output for debugging. Not required, but helps if sth. does not work.
      var errorOutFilename = Core.Environment.EnvironmentPathManager.CreateUniqueTempFilename();
      argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.ErrorOut, errorOutFilename);

      // 2. Create output filename
      var outFilename = Core.Environment.EnvironmentPathManager.CreateUniqueTempFilename("ellelia");
      argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.ExportFileArchive, outFilename);

      // 3. Create source data file and pipe it into the external requester. Concat data to current downloaded file
      var inFilename = Core.Environment.EnvironmentPathManager.CreateUniqueTempFilename();

      // Single requires exactly one family instance in the selection, which IsCommandAvailable
      // checks before this runs.
      var activeSelection = parameter.UiApplication.ActiveUIDocument.Selection.GetElementIds();
      var instances = activeSelection.Select(parameter.UiApplication.ActiveUIDocument.Document.GetElement).OfType<FamilyInstance>();
      var activeInstance = instances.Single();

      // 4. Analyze and identify current elevation
      FenestrationElement<Element> fenestrationElement;
      // Collection can fail for an instance that Classify accepted; that case is thrown rather
      // than cancelled.
      if (!FenestrationElementCollector.TryCollect(activeInstance, out fenestrationElement))
        throw new Exception(string.Format("Unable to gather informations about selected elevation with id {0}.", activeInstance.Id.IntegerValue));

      // The element origin decides what input the external program gets: its stored grid, nothing,
      // or the current size.
      switch (fenestrationElement.ElementOrigin)
      {
        // 3.a We are able to merge again if we are an ELLELIA editable Element.
        case SimpleAsBimElementOrigin simpleAsBimOrigin when !string.IsNullOrEmpty(simpleAsBimOrigin.GridXml):
          // 3.a.1 Grid style description file into command argument
          {
            // The argument is added before the file is written; both happen before the launch,
            // which reads the file.
            argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.InputFile, inFilename);
            File.WriteAllText(inFilename, simpleAsBimOrigin.GridXml);
            break;
          }
        // 3.b Otherwise it's LogiKal Source origin.
        case LogiKalElementOrigin _:
          {
            // Elements from the detailed source origin are refused with a warning and the program
            // is never launched.
            var dialogTitle = GlobalTranslation.Instance.Tx("Warnung", 1000, 254);
            var message = GlobalTranslation.Instance.Tx("Diese Position wurde bereits detailliert und kann nicht bearbeitet werden.", 1000, 428);
            var okMenuEntry = new MenuEntry<bool>(GlobalTranslation.Instance.Tx("Ok", 1000, 253), true, false, true, true, true);
            var optionViewModel = new OptionsDialogViewModel<bool>(dialogTitle, message, new[] { okMenuEntry });
            ViewFactory.Create<OptionsDialogView>(optionViewModel).ShowDialog(parameter.UiApplication.MainWindowHandle);

            return new ForwardedCommandResult(Result.Cancelled);
          }
        // 3.c All other origins try to replace us with dimensions as limit
        default:
          {
            // Inject current size as argument
            argumentWriter.AddDoubleParameter(SimpleAsBimEnvironment.ProcessArguments.ElementWidth, fenestrationElement.ElementWidth);
            // Without a stored grid, width and height are passed so the new design keeps the
            // current size.
            argumentWriter.AddDoubleParameter(SimpleAsBimEnvironment.ProcessArguments.ElementHeight, fenestrationElement.ElementHeight);
            break;
          }
      }

      // 5. Add customization data directory, if exists
      string customization;
      if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Customization, out customization))
        argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Customization, Environment.ExpandEnvironmentVariables(customization));

      // 6. Add databases, if they exist
      string database;
      if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Database, out database))
        argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Database, Environment.ExpandEnvironmentVariables(database));

      // 7. Add databases, if they exist
      string databases;
      if (parameter.CommandArguments.TryGetValue(SimpleAsBimEnvironment.CommandArguments.Databases, out databases))
        argumentWriter.AddStringParameter(SimpleAsBimEnvironment.ProcessArguments.Databases, Environment.ExpandEnvironmentVariables(databases));

      // 8. Launch ...
      var result = SimpleAsBimEnvironment.LaunchProcess(Environment.ExpandEnvironmentVariables(parameter.CommandArguments[SimpleAsBimEnvironment.CommandArguments.ExecutableFile]), argumentWriter);

      // 9. Destroy Pipe Source File if exists
      if (File.Exists(inFilename))
        File.Delete(inFilename);

      // The input file is already deleted at this point, whatever the exit code was.
      if (!result.HasValue || result.Value > 0)
        return new ForwardedCommandResult(Result.Failed);

      if (result.Value < 0)
        throw new Exception(parameter.EnvironmentInformation.Distribution + " stopped working. Logs written to '" + errorOutFilename + "'.");

      // 10. Read Output data and process it further until the end
      using (var tempFile = new ElleliaProjectImporter().ReadFromFile(outFilename))
      {
        // 11. File is read. Delete
        if (File.Exists(outFilename))
          File.Delete(outFilename);

        // 12. If we have more than one here, something went wrong
        var singleElevation = tempFile.Content.Single();

        // 13. Request necessary creation infos from user
        var isElementPinned = parameter.EnvironmentSettings.PinElementSettings.IsPinned;
        // The existing element is kept for the replace step; pinning is the only user setting used
        // here.
        var existingElement = fenestrationElement.Source;

        // 14. Build User Placement Work Configuration
        var workProvider = new SimpleAsBimReplaceElevationWorkProvider(singleElevation, existingElement,
          parameter.UiApplication.ActiveUIDocument.Document, isElementPinned);

        // 15. Generate and forward result
        return new ForwardedCommandResult(new ElevationFamilyGenerator(
          parameter.UiApplication.ActiveUIDocument.Document, parameter.UiApplication.MainWindowHandle,
          parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation)
          .Generate(new IElevationWorkProvider[] { workProvider })
          ? Result.Succeeded : Result.Failed);
      }
    }

    /// <summary>
    /// Requires exactly one selected element that is a family instance with a known classification,
    /// in a view that allows replacement.
    /// </summary>
    public bool IsCommandAvailable(ForwardedCommandParameter parameter)
    {
      if (parameter == null)
        throw new ArgumentNullException("parameter");

      var uiDocument = parameter.UiApplication?.ActiveUIDocument;
      if (uiDocument?.Document == null)
        return false;

      var activeSelection = uiDocument.Selection.GetElementIds();
      // Checking the count first keeps SingleOrDefault from throwing when several instances are
      // selected.
      if (activeSelection.Count != 1)
        return false;

      var instances = activeSelection.Select(uiDocument.Document.GetElement).OfType<FamilyInstance>();
      var activeInstance = instances.SingleOrDefault();
      if (activeInstance == null)
        return false;

      return FenestrationElementCollector.Classify(activeInstance) != Core.ElevationModels.ElementClassification.None
        && ViewPlacementValidator.IsElementReplacementAllowed(uiDocument.ActiveView);
    }
  }
}
