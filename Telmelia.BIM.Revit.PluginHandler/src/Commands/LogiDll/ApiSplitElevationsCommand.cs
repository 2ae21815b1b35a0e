/*
 * Splits chosen elements of one elevation into a new elevation on the connector service, then
 * rebuilds them in the Revit model. ExecuteApiAccessingCommand checks that the service supports
 * cloning and that the selection belongs to a single elevation. It then requires the local element
 * instances to match the remote instance data and lets the user pick the elements to split. After
 * that it clones the elevation with one instance per picked element and trims or retires the
 * original. Finally it exports the clone as an L2B file, imports it and regenerates the picked
 * elements, giving each one of the clone's instance GUIDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Exchange;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.Extensions;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.Converter;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using Telmelia.BIM.Revit.PluginHandler.SelectionFilter;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll {
	public sealed class ApiSplitElevationsCommand : ApiAccessingCommand {
		protected override ForwardedCommandResult ExecuteApiAccessingCommand(ForwardedCommandParameter parameter, IConnectorService connectorService) {
			if (parameter == null) {
				throw new ArgumentNullException(nameof(parameter));
			}

			if (connectorService == null) {
				throw new ArgumentNullException(nameof(connectorService));
			}

			UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;

			// Only Available lets the command go on; NotAvailable and any other value show a
			// message, while PluginOutdated returns Error without showing anything here.
			FeatureRequestResponse featureResponse = connectorService.FeatureSupported(connectorFunction: "CloneElevation");
			switch (featureResponse.FeatureSupport) {
				case FeatureSupport.NotAvailable:
				default:
					ShowFeatureNotSupportedMessage();
					return new ForwardedCommandResult(ResponseResult.Error);
				case FeatureSupport.PluginOutdated:
					return new ForwardedCommandResult(ResponseResult.Error);
				case FeatureSupport.Available:
					break;
			}

			// IsApiAccessingCommandAvailable runs the same test, so an invalid selection at this
			// point throws instead of returning an Error result; an empty selection also fails
			// because no elevation GUID is found.
			if (!IsSingleElevationSelected(uiDocument, out Guid elevationGuid, out _, out Guid projectGuid)) {
				throw new InvalidOperationException("Selection is invalid.");
			}

			ProjectElevation[] requestedElevations = { new ProjectElevation { ProjectGuid = projectGuid, ElevationGuid = elevationGuid } };

			// Get current remote elevation data
			ElevationResponse elevationResponse = connectorService.GetElevation(requestedElevations);
			// A null array and an empty array are both treated as the elevation not being found
			// remotely.
			if ((elevationResponse.ElevationData?.Length ?? 0) == 0) {
				ApiErrorDialog.ShowNotFoundMessage();
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			// Collects every element of this elevation in the document, not only the selected
			// ones, so that the local instances can be checked against the remote instance list
			// below.
			List<FenestrationElement<Element>> elevationElements = FenestrationElementCollector.Collect(uiDocument.Document)
				.Where(fenestrationElement => {
					if (fenestrationElement.ElementOrigin is LogiKalElementOrigin logiKalElementOrigin) {
						return logiKalElementOrigin.Guid == elevationGuid;
					}

					return false;
				})
				.ToList();

			List<Guid> elevationElementInstanceGuids = elevationElements.Select(fenestrationElement => fenestrationElement.ElementOrigin)
				.Cast<LogiKalElementOrigin>()
				.Select(elementOrigin => elementOrigin.InstanceGuid)
				.ToList();

			// Each local element must have its own non-empty instance GUID; for example, two
			// elements that share a GUID mean the model must be synchronized before it can be
			// split.
			if (elevationElementInstanceGuids.HasDuplicates() || elevationElementInstanceGuids.Contains(Guid.Empty)) {
				ApiErrorDialog.ShowRequireSynchronizationMessage();
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			// Single() expects exactly one entry for the one requested elevation and throws on
			// more.
			ElevationData projectElevation = elevationResponse.ElevationData.Single();
			if (projectElevation.IsLocked) {
				ApiErrorDialog.ShowSplitElevationLockedMessage();
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			List<Guid> projectElevationGuids = projectElevation.ElevationInstanceData.Select(item => item.InstanceGuid).ToList();
			// Every remote instance GUID must exist locally and the counts must be equal; for
			// example, remote {A,B,C} against local {A,B} fails on count, and against local
			// {A,B,D} fails on C.
			if (!projectElevationGuids.All(elevationElementInstanceGuids.Contains) || projectElevationGuids.Count != elevationElementInstanceGuids.Count) {
				ApiErrorDialog.ShowRequireSynchronizationMessage();
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			// The prompt only accepts elements of this elevation; an empty result, from cancelling
			// or picking nothing, ends the command as Successful with nothing changed.
			List<ElementId> selectedElementReferences = FenestrationElementSelectionPrompt(uiDocument, elevationGuid).Select(elementReference => elementReference.ElementId)
				.ToList();
			if (selectedElementReferences.Count == 0) {
				return new ForwardedCommandResult(ResponseResult.Successful);
			}

			// Picked ElementIds are turned into numbers so they can be matched against the
			// collected elements and mapped to their instance GUIDs.
			HashSet<long> selectedElementIds = selectedElementReferences.Select(elementId => elementId.AsLong()).ToHashSet();

			HashSet<Guid> selectedElementInstanceGuid = elevationElements
				.Where(elementInformation => selectedElementIds.Contains(elementInformation.ElementId.Id))
				.Select(fenestrationElement => fenestrationElement.ElementOrigin)
				.OfType<LogiKalElementOrigin>()
				.Select(elementOrigin => elementOrigin.InstanceGuid)
				.ToHashSet();

			List<ElevationInstanceData> elevationInstanceDataToSplit = projectElevation.ElevationInstanceData
				.Where(elevationInstance => selectedElementInstanceGuid.Contains(elevationInstance.InstanceGuid))
				.ToList();

			// An instance that is not deletable and has a fabrication lot blocks the whole split;
			// this check runs before any remote change is made.
			if (elevationInstanceDataToSplit.Any(elevationInstanceData => !elevationInstanceData.InstanceDeletable && !string.IsNullOrEmpty(elevationInstanceData.AssignedFabricationLot))) {
				ApiErrorDialog.ShowSplitFabricationLotAnyMessage();
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			ProjectElevation selectedElevation = new ProjectElevation { ElevationGuid = projectElevation.ElevationGuid, ProjectGuid = projectElevation.ProjectData.ProjectGuid };

			// The clone is requested with as many instances as elements were picked; picking 3
			// elements asks for 3.
			ElevationResponse cloneElevationResponse = connectorService.CloneElevation(selectedElevation, selectedElementReferences.Count);
			if ((cloneElevationResponse.ElevationData?.Length ?? 0) == 0) {
				ApiErrorDialog.ShowSplitErrorMessage();
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			// If every instance was picked, nothing is removed from the instance list, and
			// TrySynchronizeExistingElevation retires the original instead. Example: with 5
			// instances and 2 picked, those 2 GUIDs are deleted; with all 5 picked, the array is
			// empty.
			Guid[] instancesToDelete = elevationInstanceDataToSplit.Count == projectElevationGuids.Count
				? Array.Empty<Guid>()
				: elevationInstanceDataToSplit.Select(elevationInstance => elevationInstance.InstanceGuid).ToArray();
			if (!TrySynchronizeExistingElevation(parameter.EnvironmentSettings, connectorService, selectedElevation, instancesToDelete)) {
				ApiErrorDialog.ShowSplitErrorMessage();
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			// The null-forgiving operator relies on the length check made after CloneElevation.
			ElevationData newElevation = cloneElevationResponse.ElevationData!.Single();
			List<Guid> newElevationInstanceGuids = newElevation.ElevationInstanceData.Select(item => item.InstanceGuid).ToList();

			// Only the newly cloned elevation is exported; its file is read back below to build
			// the Revit elements.
			ElevationExportResponse exportResponse = connectorService.ExportL2B(new[] { new ProjectElevation { ProjectGuid = newElevation.ProjectData.ProjectGuid, ElevationGuid = newElevation.ElevationGuid } });

			// Any export failure ends the command with Error and no dialog.
			if ((exportResponse.ElevationExportFailures?.Length ?? 0) != 0) {
				return new ForwardedCommandResult(ResponseResult.Error);
			}

			string importedFilename = exportResponse.Filenames.Single();

			// The scope is disposed when the block ends, including through the return below.
			using (TempDirectoryScope<IReadOnlyList<ElevationModel>> elevationModelImporter = new L2BProjectImporter().ReadFromFile(importedFilename)) {
				ElevationModel importedElevationModel = elevationModelImporter.Content.Single();

				bool pinElements = parameter.EnvironmentSettings.PinElements;
				bool transferParameter = parameter.EnvironmentSettings.TransferParameters;

				ElevationFamilyGenerator elevationFamilyGenerator = new ElevationFamilyGenerator(document: uiDocument.Document, parent: parameter.UiApplication.MainWindowHandle,
					configurationKey: parameter.ConfigurationKey, settings: parameter.EnvironmentSettings, environmentInformation: parameter.EnvironmentInformation);

				// Ties each picked element to one of the clone's instance GUIDs, in the order they
				// were picked.
				Dictionary<FenestrationElement<Element>, Guid?> elementInstanceAssignment = CreateElevationElementInstanceAssignment(document: uiDocument.Document, elementReferences: selectedElementReferences,
					instanceGuids: newElevationInstanceGuids);

				ElevationWorkSettings workSettings = new ElevationWorkSettings(shape: importedElevationModel.ElevationShape, plane: importedElevationModel.ElevationWorkPlane);

				// The work provider receives the imported model, its shape and work plane, and the
				// element-to-instance assignment.
				SynchronizationElevationWorkProvider synchronizationWorkProvider = new SynchronizationElevationWorkProvider(elevation: importedElevationModel, elevationWorkSettings: workSettings, document: uiDocument.Document,
					pinElements: pinElements, transferParameters: transferParameter, elementInstanceAssignment: elementInstanceAssignment);

				ResponseResult generateResult = elevationFamilyGenerator.Generate(new IElevationWorkProvider[] { synchronizationWorkProvider });

				// Delete file from local disk
				if (File.Exists(importedFilename)) {
					File.Delete(importedFilename);
				}

				return new ForwardedCommandResult(generateResult);
			}
		}

		/// <summary>
		/// Pairs elements with GUIDs by position, taking GUIDs from the queue only for elements
		/// that TryCollect accepts. Example: elements [e1,e2,e3] where e2 is not a fenestration
		/// element, with GUIDs [g1,g2], gives e1→g1 and e3→g2. Elements beyond the GUID count get
		/// null, and Add throws if the comparer treats two elements as equal.
		/// </summary>
		private static Dictionary<FenestrationElement<Element>, Guid?> CreateElevationElementInstanceAssignment(Document document, IReadOnlyList<ElementId> elementReferences, IReadOnlyList<Guid> instanceGuids) {
			Queue<Guid> instanceGuidQueue = new Queue<Guid>(collection: instanceGuids);

			Dictionary<FenestrationElement<Element>, Guid?> elementInstanceAssignment = new Dictionary<FenestrationElement<Element>, Guid?>(comparer: new FenestrationElementComparer<Element>());
			foreach (ElementId elementReference in elementReferences) {
				if (!FenestrationElementCollector.TryCollect(document.GetElement(elementReference), out FenestrationElement<Element> fenestrationElement)) {
					continue;
				}

				Guid? instanceGuid = null;
				if (instanceGuidQueue.Count > 0) {
					instanceGuid = instanceGuidQueue.Dequeue();
				}

				elementInstanceAssignment.Add(fenestrationElement, instanceGuid);
			}

			return elementInstanceAssignment;
		}

		/// <summary>
		/// There are three outcomes: a partial split removes the given instances, and any non-null
		/// ElevationData counts as success, even an empty one. When all instances were split, the
		/// elevation is either marked as an alternative (if ZeroInstanceElementsToAlternative is
		/// set) or deleted, and in both cases the returned data must be non-empty.
		/// </summary>
		private static bool TrySynchronizeExistingElevation(Core.Environment.Settings.EnvironmentSettings settings, IConnectorServiceApiFunctions connectorService, ProjectElevation projectElevation,
			Guid[] instancesToDelete) {
			if (instancesToDelete.Length != 0) {
				return connectorService.ChangeElevationInstances(projectElevation, elevationInstancesToAdd: 0, instancesToDelete).ElevationData != null;
			}

			if (settings.ZeroInstanceElementsToAlternative) {
				return (connectorService.SetElevationAlternative(projectElevation, alternative: true).ElevationData?.Length ?? 0) != 0;
			}

			return (connectorService.DeleteElevation(projectElevation).ElevationData?.Length ?? 0) != 0;
		}

		/// <summary>
		/// Seeds PickObjects with the elements of this elevation that are already selected, so the
		/// user can keep or change them.
		/// </summary>
		private static IList<Reference> FenestrationElementSelectionPrompt(UIDocument uiDocument, Guid elevationGuid) {
			string promptMessage = TranslationSingleton.Instance.Tx("Wählen Sie die Elemente aus, welche aufgeteilt werden sollen.", 1000, 347);

			ElevationGuidSelectionFilter selectionFilter = new ElevationGuidSelectionFilter(elevationGuid);
			List<Reference> preselectedReferences = uiDocument.Selection.GetElementIds()
				.Select(elementId => uiDocument.Document.GetElement(elementId))
				.Where(selectionFilter.AllowElement)
				.Select(element => new Reference(element))
				.ToList();

			// Cancelling and Revit's InvalidOperationException are logged as information and fall
			// through to an empty result, which the caller treats as nothing picked; any other
			// exception is logged and rethrown.
			try {
				return uiDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, promptMessage, preselectedReferences);
			} catch (Exception ex) when (ex is Autodesk.Revit.Exceptions.OperationCanceledException operationCanceledException) {
				LoggerSingleton.Instance.AddMessage(operationCanceledException.Message, LoggerPriority.Information);
			} catch (Exception ex) when (ex is Autodesk.Revit.Exceptions.InvalidOperationException invalidOperationException) {
				LoggerSingleton.Instance.AddMessage(invalidOperationException.Message, LoggerPriority.Information);
			} catch (Exception ex) {
				LoggerSingleton.Instance.AddException(ex);
				throw;
			}

			return Array.Empty<Reference>();
		}

		/// <summary>
		/// Returns true only for a non-empty selection in which every element is a fenestration
		/// element with a LogiKal origin and all share one elevation GUID. The project GUID and
		/// creator plugin come from the last element checked, and the out values may be partly
		/// filled when it returns false.
		/// </summary>
		private static bool IsSingleElevationSelected(UIDocument uiDocument, out Guid elevationGuid, out Guid elementCreatorPlugin, out Guid elevationProjectGuid) {
			elevationGuid = Guid.Empty;
			elementCreatorPlugin = Guid.Empty;
			elevationProjectGuid = Guid.Empty;

			ICollection<ElementId> selectedElementIds = uiDocument.Selection.GetElementIds();
			IEnumerable<Element> selectedElements = selectedElementIds.Select(elementId => uiDocument.Document.GetElement(elementId));

			Guid? uniqueElevationGuid = null;
			foreach (Element element in selectedElements) {
				if (!FenestrationElementCollector.TryCollect(element, out FenestrationElement<Element> fenestrationElementInformation)) {
					return false;
				}

				if (fenestrationElementInformation.ElementOrigin is not LogiKalElementOrigin logiKalElementOrigin) {
					return false;
				}

				elevationProjectGuid = fenestrationElementInformation.ProjectGuid;
				elementCreatorPlugin = fenestrationElementInformation.ElementCreatorPlugin;

				if (!uniqueElevationGuid.HasValue) {
					uniqueElevationGuid = logiKalElementOrigin.Guid;
				} else if (!uniqueElevationGuid.Value.Equals(logiKalElementOrigin.Guid)) {
					return false;
				}
			}

			elevationGuid = uniqueElevationGuid ?? Guid.Empty;
			return uniqueElevationGuid.HasValue;
		}

		/// <summary>
		/// The command is enabled only when the active view allows element placement and the
		/// selection is one elevation whose creator plugin matches this configuration key.
		/// </summary>
		protected override bool IsApiAccessingCommandAvailable(ForwardedCommandParameter parameter) {
			UIDocument uiDocument = parameter.UiApplication.ActiveUIDocument;
			if (!ViewPlacementValidator.IsElementPlacementAllowed(uiDocument?.ActiveView)) {
				return false;
			}

			return IsSingleElevationSelected(uiDocument, out _, out Guid elementCreatorPlugin, out _) && elementCreatorPlugin == parameter.ConfigurationKey;
		}
	}
}
