/*
 * Splits one elevation, whose placed fenestration elements are all selected, into a new elevation
 * that holds only the elements the user then picks. After the API confirms the clone feature, the
 * command checks two things: the selection maps to exactly one elevation, and the model's element
 * instance GUIDs match the instances the API reports. The API then clones the elevation for the
 * picked count and trims or retires the original. The clone is exported to an L2B file and its
 * family is generated, reassigning the picked elements to the new instance GUIDs. Any failed step
 * shows a message and returns Failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Extensions;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using Telmelia.BIM.Revit.PluginHandler.SelectionFilter;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Telmelia.BIM.Shared.Logging;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
  public sealed class ApiSplitElevationsCommand : ApiAccessingCommand
  {
    protected override ForwardedCommandResult ExecuteApiAccessingCommand(
      ForwardedCommandParameter parameter,
      IConnectorService connectorService)
    {
      if (parameter == null)
        throw new ArgumentNullException(nameof (parameter));
      if (connectorService == null)
        throw new ArgumentNullException(nameof (connectorService));
      UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;
      // Only a Supported answer continues; UpdateRequired fails without a message here, while
      // every other answer shows the not-supported dialog first.
      FeatureRequestResponse requestResponse = connectorService.FeatureSupported("CloneElevation");
      switch (requestResponse.FeatureSupport)
      {
        case FeatureSupport.UpdateRequired:
          return new ForwardedCommandResult(Result.Failed);
        case FeatureSupport.Supported:
          break;
        default:
          ApiAccessingCommand.ShowFeatureNotSupportedMessage();
          return new ForwardedCommandResult(Result.Failed);
      }
      Guid elevationGuid;
      Guid projectElementDataGuid;
      Guid projectGuid;
      // The availability check runs the same selection test, so an invalid selection here is
      // treated as an unexpected state rather than a user error.
      if (!ApiSplitElevationsCommand.IsSingleElevationSelected(uiDocument, out elevationGuid, out projectElementDataGuid, out projectGuid))
        throw new InvalidOperationException("Selection is invalid.");
      ProjectElevation requestedElevation = new ProjectElevation()
      {
        ProjectGuid = projectGuid,
        ElevationGuid = elevationGuid
      };
      ElevationResponse elevation = connectorService.GetElevation(new ProjectElevation[1]
      {
        requestedElevation
      });
      // A null or empty ElevationData array both count as not found.
      if ((elevation.ElevationData?.Length ?? 0) == 0)
      {
        ApiSplitElevationsCommand.ShowNotFoundMessage();
        return new ForwardedCommandResult(Result.Failed);
      }
      // Materialized because the list is used for the GUID checks and again when the existing
      // elevation is synchronized.
      List<FenestrationElement<Element>> elevationElements = ApiSplitElevationsCommand.GetFenestrationElements(uiDocument.Document, elevationGuid).ToList<FenestrationElement<Element>>();
      // The cast cannot fail, because GetFenestrationElements yields only elements with a
      // LogiKalElementOrigin.
      List<Guid> elevationElementInstanceGuids = elevationElements.Select<FenestrationElement<Element>, IElementOrigin>(item => item.ElementOrigin).Cast<LogiKalElementOrigin>().Select<LogiKalElementOrigin, Guid>(item => item.InstanceGuid).ToList<Guid>();
      // Repeated or empty instance GUIDs mean the model elements cannot be matched one to one with
      // API instances, so splitting is refused.
      if (elevationElementInstanceGuids.HasDuplicates<Guid>() || elevationElementInstanceGuids.Contains(Guid.Empty))
      {
        ApiSplitElevationsCommand.ShowRequireSynchronizationMessage();
        return new ForwardedCommandResult(Result.Failed);
      }
      ElevationData elevationData = elevation.ElevationData.Single<ElevationData>();
      List<Guid> projectElevationGuids = elevationData.ElevationInstanceData.Select<ElevationInstanceData, Guid>(item => item.InstanceGuid).ToList<Guid>();
      // For example, if the API reports instances A, B and C and the model holds elements with
      // exactly those three GUIDs, the split proceeds; if the model holds only A and B, the count
      // differs and the synchronization message is shown instead.
      if (projectElevationGuids.All<Guid>(elevationElementInstanceGuids.Contains) && (projectElevationGuids.Count == elevationElementInstanceGuids.Count))
      {
        List<Reference> selectedElementReferences = ApiSplitElevationsCommand.FenestrationElementSelectionPrompt(uiDocument, elevationGuid).ToList<Reference>();
        // An empty pick comes from cancellation or an invalid operation in the prompt, so it is
        // reported as Cancelled, not Failed.
        if (selectedElementReferences.Count == 0)
          return new ForwardedCommandResult(Result.Cancelled);
        ProjectElevation selectedElevation = new ProjectElevation()
        {
          ElevationGuid = elevationData.ElevationGuid,
          ProjectGuid = elevationData.ProjectData.ProjectGuid
        };
        // The clone is requested before the original is changed, so a failed clone leaves the
        // existing elevation untouched.
        ElevationResponse elevationResponse = connectorService.CloneElevation(selectedElevation, selectedElementReferences.Count);
        if ((elevationResponse.ElevationData?.Length ?? 0) == 0)
        {
          ApiSplitElevationsCommand.ShowSplitErrorMessage();
          return new ForwardedCommandResult(Result.Failed);
        }
        // This gets the full element list of the original and the picked references, and it
        // decides between trimming the original and retiring it.
        if (!ApiSplitElevationsCommand.TrySynchronizeExistingElevation(parameter.EnvironmentSettings, connectorService, selectedElevation, elevationElements, selectedElementReferences))
        {
          ApiSplitElevationsCommand.ShowSplitErrorMessage();
          return new ForwardedCommandResult(Result.Failed);
        }
        ElevationData newElevation = elevationResponse.ElevationData.Single<ElevationData>();
        List<Guid> newElevationInstanceGuids = newElevation.ElevationInstanceData.Select<ElevationInstanceData, Guid>(item => item.InstanceGuid).ToList<Guid>();
        ProjectElevation newProjectElevation = new ProjectElevation()
        {
          ProjectGuid = newElevation.ProjectData.ProjectGuid,
          ElevationGuid = newElevation.ElevationGuid
        };
        ElevationExportResponse elevationExportResponse = connectorService.ExportL2B(new ProjectElevation[1]
        {
          newProjectElevation
        });
        // Any export failure stops the command before an import is attempted.
        if ((elevationExportResponse.ElevationExportFailures?.Length ?? 0) != 0)
          return new ForwardedCommandResult(Result.Failed);
        string path = elevationExportResponse.Filenames.Single<string>();
        // The scope is disposed after generation, so the temporary directory holding the imported
        // models lasts only for this block.
        using (TempDirectoryScope<IReadOnlyList<ElevationModel>> directoryScope = new L2BProjectImporter().ReadFromFile(path))
        {
          ElevationModel single = directoryScope.Content.Single<ElevationModel>();
          bool isPinned = parameter.EnvironmentSettings.PinElementSettings.IsPinned;
          ElevationFamilyGenerator familyGenerator = new ElevationFamilyGenerator(uiDocument.Document, parameter.UiApplication.MainWindowHandle, parameter.ConfigurationKey, parameter.EnvironmentSettings, parameter.EnvironmentInformation);
          Dictionary<FenestrationElement<Element>, Guid?> assignment = ApiSplitElevationsCommand.CreateElevationElementInstanceAssignment(uiDocument.Document, selectedElementReferences, newElevationInstanceGuids);
          SynchronizationElevationWorkProvider elevationWorkProvider = new SynchronizationElevationWorkProvider(single, uiDocument.Document, isPinned, assignment);
          bool generated = familyGenerator.Generate(new IElevationWorkProvider[1]
          {
            elevationWorkProvider
          });
          // The exported file is removed only after generation returns; if Generate throws, this
          // line is not reached.
          if (File.Exists(path))
            File.Delete(path);
          return new ForwardedCommandResult(generated ? Result.Succeeded : Result.Failed);
        }
      }
      ApiSplitElevationsCommand.ShowRequireSynchronizationMessage();
      return new ForwardedCommandResult(Result.Failed);
    }

    /// <summary>
    /// Pairs each picked element, in pick order, with the next instance GUID of the new elevation.
    /// References that are not fenestration elements are skipped and use up no GUID. Once the GUIDs
    /// run out, elements get null; for example, three picked elements and two GUIDs give GUID1,
    /// GUID2 and null. Add throws if the comparer treats two picks as the same element.
    /// </summary>
    private static Dictionary<FenestrationElement<Element>, Guid?> CreateElevationElementInstanceAssignment(
      Document document,
      IReadOnlyList<Reference> elementReferences,
      IReadOnlyList<Guid> instanceGuids)
    {
      Queue<Guid> instanceGuidQueue = new Queue<Guid>(instanceGuids);
      Dictionary<FenestrationElement<Element>, Guid?> elementInstanceAssignment = new Dictionary<FenestrationElement<Element>, Guid?>(new FenestrationElementComparer<Element>());
      foreach (Reference elementReference in elementReferences)
      {
        FenestrationElement<Element> element;
        if (FenestrationElementCollector.TryCollect(document.GetElement(elementReference.ElementId), out element))
        {
          Guid? instanceGuid = new Guid?();
          if (instanceGuidQueue.Count > 0)
            instanceGuid = new Guid?(instanceGuidQueue.Dequeue());
          elementInstanceAssignment.Add(element, instanceGuid);
        }
      }
      return elementInstanceAssignment;
    }

    /// <summary>
    /// If the original has more elements than were picked, it passes 0 and the picked elements'
    /// instance GUIDs to ChangeElevationInstances, and succeeds when ElevationData is non-null. For
    /// example, five elements with two picked pass those two GUIDs. If every element was picked,
    /// the original is set to alternative or deleted, depending on the setting.
    /// </summary>
    private static bool TrySynchronizeExistingElevation(
      EnvironmentSettings settings,
      IConnectorServiceApiFunctions connectorService,
      ProjectElevation projectElevation,
      IReadOnlyCollection<FenestrationElement<Element>> elevationInformations,
      IReadOnlyList<Reference> elementReferencesToSplit)
    {
      if (elevationInformations.Count > elementReferencesToSplit.Count)
      {
        // Each picked reference is matched to its element by comparing element id values; Single
        // throws if a reference matches no element or more than one.
        Guid[] cloneInstanceGuids = elementReferencesToSplit.Select<Reference, FenestrationElement<Element>>(elementReference => elevationInformations.Single<FenestrationElement<Element>>(elevationInformation => elevationInformation.ElementId.Id == elementReference.ElementId.IntegerValue)).Select<FenestrationElement<Element>, IElementOrigin>(elevationInformation => elevationInformation.ElementOrigin).Cast<LogiKalElementOrigin>().Select<LogiKalElementOrigin, Guid>(elementOrigin => elementOrigin.InstanceGuid).ToArray<Guid>();
        return connectorService.ChangeElevationInstances(projectElevation, 0, cloneInstanceGuids).ElevationData != null;
      }
      if (settings.SynchronizationSettings.ZeroInstanceElementsToAlternative)
      {
        // Both this branch and the delete branch succeed only when the response carries at least
        // one ElevationData entry.
        return (connectorService.SetElevationAlternative(projectElevation, true).ElevationData?.Length ?? 0) != 0;
      }
      return (connectorService.DeleteElevation(projectElevation).ElevationData?.Length ?? 0) != 0;
    }

    private static void ShowRequireSynchronizationMessage() => EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Die Position ist nicht vollständig synchronisiert. Sie müssen die Position synchronisieren um die Position aufteilen zu können.", 1000, 427, Array.Empty<string>()), string.Empty, false);

    private static void ShowNotFoundMessage() => EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Die Position konnte über die API nicht gefunden werden.", 1000, 106, Array.Empty<string>()), string.Empty, false);

    private static void ShowSplitErrorMessage() => EnhancedMessageBoxViewFactory.ShowDialog(GlobalTranslation.Instance.Tx("Die Position konnte nicht aufgeteilt werden.", 1000, 294, Array.Empty<string>()), string.Empty, false);

    /// <summary>
    /// The picker opens with the current selection already selected, limited to elements that pass
    /// the elevation filter. Cancellation and Revit invalid-operation exceptions are only logged
    /// and give an empty result. Any other exception is logged and rethrown.
    /// </summary>
    private static IList<Reference> FenestrationElementSelectionPrompt(
      UIDocument uiDocument,
      Guid elevationGuid)
    {
      string text = GlobalTranslation.Instance.Tx("Wählen Sie die Elemente aus, welche aufgeteilt werden sollen.", 1000, 347, Array.Empty<string>());
      ElevationGuidSelectionFilter elementSelectionFilter = new ElevationGuidSelectionFilter(elevationGuid);
      IList<Reference> selectedElements = uiDocument.Selection.GetElementIds().Select<ElementId, Element>(elementId => uiDocument.Document.GetElement(elementId)).Where<Element>(elementSelectionFilter.AllowElement).Select<Element, Reference>(element => new Reference(element)).ToList<Reference>();
      try
      {
        return uiDocument.Selection.PickObjects(ObjectType.Element, elementSelectionFilter, text, selectedElements);
      }
      catch (Exception ex)
      {
        switch (ex)
        {
          case Autodesk.Revit.Exceptions.OperationCanceledException _:
            LoggerSingleton.Instance.AddMessage(ex.Message);
            break;
          case Autodesk.Revit.Exceptions.InvalidOperationException _:
            LoggerSingleton.Instance.AddMessage(ex.Message);
            break;
          default:
            LoggerSingleton.Instance.AddException(ex);
            throw;
        }
      }
      return Array.Empty<Reference>();
    }

    /// <summary>
    /// Lazily yields the document's fenestration elements whose LogiKal origin belongs to the given
    /// elevation; each enumeration collects the document again.
    /// </summary>
    private static IEnumerable<FenestrationElement<Element>> GetFenestrationElements(
      Document document,
      Guid elevationGuid)
    {
      foreach (FenestrationElement<Element> fenestrationElement in FenestrationElementCollector.Collect(document))
      {
        if (fenestrationElement.ElementOrigin is LogiKalElementOrigin elementOrigin && elevationGuid.Equals(elementOrigin.Guid))
          yield return fenestrationElement;
      }
    }

    /// <summary>
    /// Returns true only if every selected element is a fenestration element with a LogiKal origin
    /// and all of them share one elevation GUID; an empty selection returns false. The project GUID
    /// and creator plugin outputs come from the last element checked.
    /// </summary>
    private static bool IsSingleElevationSelected(
      UIDocument uiDocument,
      out Guid elevationGuid,
      out Guid elementCreatorPlugin,
      out Guid elevationProjectGuid)
    {
      elevationGuid = Guid.Empty;
      elementCreatorPlugin = Guid.Empty;
      elevationProjectGuid = Guid.Empty;
      Guid? uniqueElevationGuid = new Guid?();
      foreach (Element selectedElement in uiDocument.Selection.GetElementIds().Select<ElementId, Element>(elementId => uiDocument.Document.GetElement(elementId)))
      {
        FenestrationElement<Element> fenestrationElement;
        if (!FenestrationElementCollector.TryCollect(selectedElement, out fenestrationElement))
          return false;
        if (!(fenestrationElement.ElementOrigin is LogiKalElementOrigin elementOrigin))
          return false;
        elevationProjectGuid = fenestrationElement.ProjectGuid;
        elementCreatorPlugin = fenestrationElement.ElementCreatorPlugin;
        if (!uniqueElevationGuid.HasValue)
          uniqueElevationGuid = new Guid?(elementOrigin.Guid);
        else if (!uniqueElevationGuid.Value.Equals(elementOrigin.Guid))
          return false;
      }
      elevationGuid = uniqueElevationGuid.GetValueOrDefault();
      return uniqueElevationGuid.HasValue;
    }

    protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter)
    {
      UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;
      Guid elevationGuid;
      Guid elementCreatorPlugin;
      Guid elevationProjectGuid;
      // The command is also hidden when the selected elements were created by a plugin other than
      // the one matching this configuration key.
      return ViewPlacementValidator.IsElementPlacementAllowed(uiDocument.ActiveView) && ApiSplitElevationsCommand.IsSingleElevationSelected(uiDocument, out elevationGuid, out elementCreatorPlugin, out elevationProjectGuid) && !(elementCreatorPlugin != parameter.ConfigurationKey);
    }
  }
}
