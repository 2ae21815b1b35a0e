/*
 * Keeps a cache of one item per elevation, built from Revit elements that this plugin created or
 * that have no creator plugin, and uses it to push instance changes back to the connector service.
 * Update groups the document's elements by elevation guid, rebuilds each item's sub-items and
 * loads API elevation data. SynchronizeElements works only on items that are marked for
 * synchronization and already hold API data, so it does nothing useful until Update has run. For
 * each such item it changes the remote instances, exports and imports the elevations, and
 * regenerates families in the document. Both methods and the enumerator share the
 * `_synchronizationControllerItems` dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Exchange.L2B;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Core.Utilities;
using Telmelia.BIM.Revit.FamilyGeneration;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;
using Telmelia.BIM.Revit.PluginHandler.WorkProvider;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
	/// <summary>
	/// Handles synchronization of <see cref="SynchronizationControllerItem"/>s
	/// </summary>
	public sealed class SynchronizationController : IEnumerable<SynchronizationControllerItem>
	{
		#region fields

		/// <summary>
		/// The current revit <see cref="Document"/>
		/// </summary>
		private readonly Document _document;

		/// <summary>
		/// The window handle of the main LogiDll
		/// </summary>
		private readonly IntPtr _mainWindowHandle;

		/// <summary>
		/// <see cref="EnvironmentSettings"/> of the current Run
		/// </summary>
		private readonly EnvironmentSettings _environmentSettings;

		/// <summary>
		/// <see cref="EnvironmentInformation"/> of the current Run
		/// </summary>
		private readonly EnvironmentInformation _environmentInformation;

		/// <summary>
		/// The configuration key of Telmelia.BIM.LogiDll
		/// </summary>
		private readonly Guid _configurationKey;

		/// <summary>
		/// The <see cref="IConnectorService"/>
		/// </summary>
		private readonly IConnectorService _connectorService;

		/// <summary>
		/// Localization of empty <see cref="_synchronizationControllerItems"/>
		/// </summary>
		private readonly string _noElementsToSynchronize = TranslationSingleton.Instance.Tx("Es wurden keine Elemente zum Synchronisieren gefunden.", 1000, 381);

		/// <summary>
		/// Localization of no <see cref="SynchronizationControllerItem.Synchronize"/>
		/// </summary>
		private readonly string _noElementsToSynchronizeSelected = TranslationSingleton.Instance.Tx("Es wurden keine Elemente zum Synchronisieren ausgewählt.", 1000, 382);

		/// <summary>
		/// Localization of failed synchronization
		/// </summary>
		private readonly string _unableToSynchronize = TranslationSingleton.Instance.Tx("Der Synchronisierungsvorgang konnte nicht abgeschlossen werden.", 1000, 383);

		/// <summary>
		/// Dictionary of <see cref="SynchronizationControllerItem"/> for all Elevations with API Guid keys
		/// </summary>
		private readonly Dictionary<Guid, SynchronizationControllerItem> _synchronizationControllerItems = new Dictionary<Guid, SynchronizationControllerItem>();

		#endregion

		#region constructors

		/// <summary>
		/// The four reference arguments are checked and throw ArgumentNullException when null. The
		/// window handle and configuration key are value types and are stored without any check.
		/// </summary>
		public SynchronizationController(Document document, IntPtr mainWindowHandle, EnvironmentSettings environmentSettings, EnvironmentInformation environmentInformation, Guid configurationKey, IConnectorService connectorService)
		{
			_document = document ?? throw new ArgumentNullException(nameof(document));
			_mainWindowHandle = mainWindowHandle;
			_environmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
			_environmentInformation = environmentInformation ?? throw new ArgumentNullException(nameof(environmentInformation));
			_configurationKey = configurationKey;
			_connectorService = connectorService ?? throw new ArgumentNullException(nameof(connectorService));
		}

		#endregion

		#region properties

		/// <summary>
		/// Removes already existing items in <see cref="_synchronizationControllerItems"/> if <see cref="_document"/> has no elements of this item's element guid
		/// </summary>
		public bool RemoveExistingItemsWithoutElements { get; set; }

		#endregion

		#region public methods
		/// <summary>
		/// Updates the current collection of elevations
		/// </summary>
		public SynchronizationControllerResult Update(bool trySkipUpdateApiElevations)
		{
			// Groups elements by elevation guid. Only elements owned by `_configurationKey` or
			// with an empty creator plugin are included.
			Dictionary<Guid, List<FenestrationElement<Element>>> revitElevationEntries = GetOwnedRevitElevationEntriesWithVersions(_document, _configurationKey);
			// When the cache is empty or the caller does not ask to skip, every cached elevation
			// is fetched again. Otherwise only newly seen elevations are fetched. Example: with
			// three cached items and trySkipUpdateApiElevations true, only keys missing from the
			// cache are requested.
			bool otherElevationsDirty = _synchronizationControllerItems.Count == 0 || !trySkipUpdateApiElevations;

			// Both key sets are copied into lists first, so the removal loop below never
			// enumerates the dictionary it changes.
			List<Guid> revitElevationKeys = revitElevationEntries.Keys.ToList();
			List<Guid> synchronizationControllerItemKeys = _synchronizationControllerItems.Keys.ToList();
			HashSet<Guid> elevationsToUpdate = new HashSet<Guid>();
			// Elevations seen in Revit for the first time get an empty item and are always queued
			// for fetching.
			foreach (var missingElevation in revitElevationKeys.Except(synchronizationControllerItemKeys))
			{
				elevationsToUpdate.Add(missingElevation);
				SynchronizationControllerItem item = new SynchronizationControllerItem(missingElevation);
				_synchronizationControllerItems.Add(missingElevation, item);
			}

			// When this flag is off, items whose elements are gone stay cached with their old
			// sub-items and API data, because the loop below only touches elevations that have
			// entries.
			if (RemoveExistingItemsWithoutElements)
			{
				foreach (var removableItem in synchronizationControllerItemKeys.Except(revitElevationKeys))
				{
					_synchronizationControllerItems.Remove(removableItem);
				}
			}

			foreach (var each in _synchronizationControllerItems.Values)
			{
				if (revitElevationEntries.TryGetValue(each.ElevationGuid, out var fenestrationElements))
				{
					// Sub-items are rebuilt against the current elements, and earlier sub-items
					// are reused so their instance tasks survive. The list is refilled in place
					// rather than replaced.
					List<SynchronizationControllerSubItem> recreatedSynchronizationControllerSubItems = RecreateSynchronizationControllerSubItems(each.ElevationGuid, each.SubItems, fenestrationElements);
					each.SubItems.Clear();
					each.SubItems.AddRange(recreatedSynchronizationControllerSubItems);
					each.TrySetMostRecentFamilySymbol();
				}
			}

			if (otherElevationsDirty)
			{
				foreach (var elevation in _synchronizationControllerItems.Keys)
				{
					elevationsToUpdate.Add(elevation);
				}
			}

			if (elevationsToUpdate.Count > 0)
			{
				// Each request's project guid is taken from the first Revit element grouped under
				// that elevation.
				var projects = elevationsToUpdate.Select((elevation => new ProjectElevation
				{
					ProjectGuid = revitElevationEntries[elevation].First().ProjectGuid,
					ElevationGuid = elevation
				})).ToArray();
				var elevations = _connectorService.GetElevation(projects);
				// A null response or missing elevation data ends the update with ErrorNoResult.
				// Items added above stay cached without API data.
				if (elevations?.ElevationData == null)
				{
					return new SynchronizationControllerResult(ResponseResult.ErrorNoResult);
				}

				foreach (var elevation in elevations.ElevationData)
				{
					// Returned data is attached by elevation guid. Elevations absent from the
					// response keep whatever data they had before.
					_synchronizationControllerItems[elevation.ElevationGuid].ApiElevationData = elevation;
				}
			}

			return new SynchronizationControllerResult(ResponseResult.Success);
		}

		/// <summary>
		/// Runs four stages in order: change remote instances, build element-to-instance
		/// assignments, export and import the elevations, then generate families. It returns a
		/// localized message on the first failing stage.
		/// </summary>
		public SynchronizationControllerResult SynchronizeElements()
		{
			// Precheck
			if (_synchronizationControllerItems.Count == 0)
			{
				return new SynchronizationControllerResult(ResponseResult.ErrorNoResult, _noElementsToSynchronize);
			}

			// Items not marked Synchronize, or never given API data by Update, are silently left
			// out.
			List<SynchronizationControllerItem> synchronizationControllerItems = _synchronizationControllerItems.Select(item => item.Value).Where((item => item.Synchronize && item.ApiElevationData != null)).ToList();
			if (synchronizationControllerItems.Count == 0)
			{
				return new SynchronizationControllerResult(ResponseResult.ErrorNoResult, _noElementsToSynchronizeSelected);
			}

			// Declare
			Dictionary<Guid, Dictionary<FenestrationElement<Element>, Guid?>> elementInstanceAssignments = new Dictionary<Guid, Dictionary<FenestrationElement<Element>, Guid?>>();

			// Create new UIDs
			foreach (SynchronizationControllerItem itemToSynchronize in synchronizationControllerItems)
			{
				// The first failing item stops the whole run. Remote changes already made for
				// earlier items are kept, as nothing here reverts them.
				SynchronizeInstancesResult synchronizeResult = SynchronizeInstancesToApi(itemToSynchronize);
				if (!synchronizeResult.Succeeded)
				{
					return new SynchronizationControllerResult(ResponseResult.ErrorNoResult, _unableToSynchronize);
				}

				// This must run after SynchronizeInstancesToApi. That call replaced
				// ApiElevationData, so instances created remotely can now be handed to AddInstance
				// sub-items.
				var elementInstanceAssignment = CreateElementInstanceAssignment(itemToSynchronize, true);
				// The count equals the item's number of sub-items, null values included. Only
				// items without sub-items are left out of the export.
				if (elementInstanceAssignment.Values.Count > 0)
				{
					elementInstanceAssignments.Add(synchronizeResult.ElevationGuid, elementInstanceAssignment);
				}
			}

			// When no item has sub-items, the run succeeds without exporting or touching the
			// document.
			if (elementInstanceAssignments.Count == 0)
			{
				return new SynchronizationControllerResult(ResponseResult.Success);
			}

			// Export
			IEnumerable<ProjectElevation> exportElevations = elementInstanceAssignments.Select((assignment => new ProjectElevation
			{
				ProjectGuid = elementInstanceAssignments[assignment.Key].First().Key.ProjectGuid,
				ElevationGuid = assignment.Key
			}));
			// A null failure array counts as no failures, because the null-conditional comparison
			// yields false.
			ElevationExportResponse exportResult = _connectorService.ExportL2B(exportElevations.ToArray());
			if (exportResult.ElevationExportFailures?.Length > 0)
			{
				return new SynchronizationControllerResult(ResponseResult.ErrorNoResult, _unableToSynchronize);
			}

			ElevationFamilyGenerator elevationFamilyGenerator = new ElevationFamilyGenerator(_document, _mainWindowHandle, _configurationKey, _environmentSettings, _environmentInformation);
			List<IElevationWorkProvider> elevationWorkProviders = new List<IElevationWorkProvider>();
			// The list keeps every imported temp-directory scope alive until generation has
			// finished. It disposes them when the method returns.
			using (DisposableList<TempDirectoryScope<IReadOnlyList<Core.ElevationModels.ElevationModel>>> allImportedProjects = new DisposableList<TempDirectoryScope<IReadOnlyList<Core.ElevationModels.ElevationModel>>>())
			{
				// Prepare Import
				L2BProjectImporter importer = new L2BProjectImporter();
				foreach (string exportedFile in exportResult.Filenames)
				{
					TempDirectoryScope<IReadOnlyList<Core.ElevationModels.ElevationModel>> importedProjects = importer.ReadFromFile(exportedFile);
					// The exported file is deleted as soon as it has been read. Its imported
					// content lives on in the temp scope.
					if (File.Exists(exportedFile))
					{
						File.Delete(exportedFile);
					}

					// Add imports to keep them alive
					allImportedProjects.Add(importedProjects);
				}

				// Create work units
				foreach (Core.ElevationModels.ElevationModel elevationModel in allImportedProjects.SelectMany((importedProjects => importedProjects.Content)))
				{
					// Only models with a LogiKal origin become work providers. The origin's Guid
					// is used as the elevation key to look up the assignments built above.
					if (elevationModel.ElementOrigin is LogiKalElementOrigin logiKalElementOrigin)
					{
						bool pinElements = _environmentSettings.PinElements;
						bool transferParameters = _environmentSettings.TransferParameters;

						Dictionary<FenestrationElement<Element>, Guid?> elementInstanceAssignment = elementInstanceAssignments[logiKalElementOrigin.Guid];
						ElevationWorkSettings elevationWorkSettings = new ElevationWorkSettings(elevationModel.ElevationShape, elevationModel.ElevationWorkPlane);
						SynchronizationElevationWorkProvider elevationWorkPackage =
							new SynchronizationElevationWorkProvider(elevationModel, elevationWorkSettings, _document, pinElements, transferParameters, elementInstanceAssignment);

						elevationWorkProviders.Add(elevationWorkPackage);
					}
				}

				// Generate
				ResponseResult responseResult = elevationFamilyGenerator.Generate(elevationWorkProviders.ToArray());
				// Generation runs inside the using block, so temp content is still present.
				// ErrorNoResult gets the localized failure message, and any other result is passed
				// through unchanged.
				return responseResult == ResponseResult.ErrorNoResult ? new SynchronizationControllerResult(ResponseResult.ErrorNoResult, _unableToSynchronize) : new SynchronizationControllerResult(responseResult);
			}
		}

		/// <summary>
		/// The target instance count is the API count plus AddInstance sub-items, minus API
		/// instances that no SetInstance sub-item claims. Example: API instances A,B,C,D with
		/// SetInstance A,B, one AddInstance and one UnsetInstance give 1 new and removable C,D, so
		/// 4+1-2=3.
		/// </summary>
		private SynchronizeInstancesResult SynchronizeInstancesToApi(SynchronizationControllerItem itemToSynchronize)
		{
			var newAmountOfInstances = itemToSynchronize.SubItems.Count(subItemToSynchronize => subItemToSynchronize.ElevationInstance.Task == ElevationInstanceTask.AddInstance);
			var assignedInstances = itemToSynchronize.ApiElevationData.ElevationInstanceData.Select(elementInstanceData => elementInstanceData.InstanceGuid).ToList();
			var assignableInstances = itemToSynchronize.SubItems.Where(subItemToSynchronize => subItemToSynchronize.ElevationInstance.Task == ElevationInstanceTask.SetInstance).Select(subItemToSynchronize => subItemToSynchronize.ElevationInstance.Guid).ToList();
			var removeableInstances = assignedInstances.Except(assignableInstances).ToArray();

			var expectedAmountOfInstances = itemToSynchronize.ApiElevationData.ElevationInstanceData.Length + newAmountOfInstances - removeableInstances.Length;

			var changeTargetElevation = new ProjectElevation
			{
				ProjectGuid = itemToSynchronize.ApiElevationData.ProjectData.ProjectGuid,
				ElevationGuid = itemToSynchronize.ElevationGuid
			};

			ElevationData apiElevationData;
			// With a positive target, a deleted elevation is restored first and an alternative
			// flag is cleared before instances change. Each failure is logged and returns an
			// unsuccessful result.
			if (expectedAmountOfInstances > 0)
			{
				if (itemToSynchronize.ApiElevationData.IsDeleted)
				{
					var restoredElevation = _connectorService.RestoreElevation(changeTargetElevation);
					if ((restoredElevation.ElevationData?.Length ?? 0) == 0)
					{
						LoggerSingleton.Instance.AddMessage($"Unable to restore elevation {itemToSynchronize.ElevationGuid:B}");
						return new SynchronizeInstancesResult(itemToSynchronize.ElevationGuid, false);
					}
				}

				if (itemToSynchronize.ApiElevationData.IsAlternative)
				{
					var toggledAlternativeElevation = _connectorService.SetElevationAlternative(changeTargetElevation, false);
					if ((toggledAlternativeElevation.ElevationData?.Length ?? 0) == 0)
					{
						LoggerSingleton.Instance.AddMessage($"Unable to unset alternative on elevation {itemToSynchronize.ElevationGuid:B}");
						return new SynchronizeInstancesResult(itemToSynchronize.ElevationGuid, false);
					}
				}

				// Asks the service to add newAmountOfInstances instances and remove the listed
				// guids in one call.
				var synchronizedElevation = _connectorService.ChangeElevationInstances(changeTargetElevation, newAmountOfInstances, removeableInstances);
				if (synchronizedElevation.ElevationData == null)
				{
					LoggerSingleton.Instance.AddMessage($"Unable to change amount of instances of elevation {itemToSynchronize.ElevationGuid:B}");
					return new SynchronizeInstancesResult(itemToSynchronize.ElevationGuid, false);
				}

				apiElevationData = synchronizedElevation.ElevationData;
			}
			else
			{
				// With a target of zero or less, the setting decides whether the elevation is
				// marked as an alternative or deleted. Either response must hold exactly one
				// elevation, or Single throws.
				if (_environmentSettings.ZeroInstanceElementsToAlternative)
				{
					var toggledAlternativeElevation = _connectorService.SetElevationAlternative(changeTargetElevation, true);
					if ((toggledAlternativeElevation.ElevationData?.Length ?? 0) == 0)
					{
						LoggerSingleton.Instance.AddMessage($"Unable to set alternative on elevation {itemToSynchronize.ElevationGuid:B}");
						return new SynchronizeInstancesResult(itemToSynchronize.ElevationGuid, false);
					}

					apiElevationData = toggledAlternativeElevation.ElevationData.Single();
				}
				else
				{
					var deletedElevation = _connectorService.DeleteElevation(changeTargetElevation);
					if ((deletedElevation.ElevationData?.Length ?? 0) == 0)
					{
						LoggerSingleton.Instance.AddMessage($"Unable to delete elevation {itemToSynchronize.ElevationGuid:B}");
						return new SynchronizeInstancesResult(itemToSynchronize.ElevationGuid, false);
					}

					apiElevationData = deletedElevation.ElevationData.Single();
				}
			}

			LoggerSingleton.Instance.AddMessage($"Synchronized instances of elevation {itemToSynchronize.ElevationGuid:B}");
			// Replacing the API data here lets CollectUnassignedInstanceGuids see the instances
			// created by the call above.
			itemToSynchronize.ApiElevationData = apiElevationData;
			return new SynchronizeInstancesResult(itemToSynchronize.ElevationGuid, true);
		}

		/// <summary>
		/// Maps each sub-item's element to an instance guid according to its task. AddInstance
		/// takes the next free guid, SetInstance keeps its own, and UnsetInstance gets null.
		/// Example: API instances A,B,E with SetInstance A,B leave queue [E]. The first AddInstance
		/// gets E and any further ones get null.
		/// </summary>
		private static Dictionary<FenestrationElement<Element>, Guid?> CreateElementInstanceAssignment(SynchronizationControllerItem synchronizationControllerItem, bool tryAssignUnassignedInstanceGuids)
		{
			// Setup unassigned guid to instance mapping
			Queue<Guid> possibleInstanceGuids = tryAssignUnassignedInstanceGuids ? CollectUnassignedInstanceGuids(synchronizationControllerItem) : new Queue<Guid>();

			// Keys use the fenestration comparer. Two sub-items whose elements compare equal would
			// make Add throw ArgumentException.
			Dictionary<FenestrationElement<Element>, Guid?> result = new Dictionary<FenestrationElement<Element>, Guid?>(new FenestrationElementComparer<Element>());
			foreach (var synchronizationControllerSubItem in synchronizationControllerItem.SubItems)
			{
				Guid? newGuid;
				switch (synchronizationControllerSubItem.ElevationInstance.Task)
				{
					case ElevationInstanceTask.AddInstance:
					{
						// Assign new instance
						newGuid = possibleInstanceGuids.Count == 0 ? null : (Guid?) possibleInstanceGuids.Dequeue();
						break;
					}
					case ElevationInstanceTask.SetInstance:
					{
						// Keep and assign already existing instance
						newGuid = synchronizationControllerSubItem.ElevationInstance.Guid;
						break;
					}
					case ElevationInstanceTask.UnsetInstance:
					{
						// Keep unset
						newGuid = null;
						break;
					}
					default:
					{
						// An unknown task value throws instead of producing an assignment.
						throw new ArgumentOutOfRangeException(nameof(synchronizationControllerSubItem.ElevationInstance.Task), synchronizationControllerSubItem.ElevationInstance.Task, default);
					}
				}

				result.Add(synchronizationControllerSubItem.FenestrationElement, newGuid);

			}

			return result;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Free guids are API instances that no SetInstance sub-item claims. The queue keeps the
		/// API order, so AddInstance sub-items receive them first come, first served.
		/// </summary>
		private static Queue<Guid> CollectUnassignedInstanceGuids(SynchronizationControllerItem synchronizationControllerItem)
		{
			var existingUids = synchronizationControllerItem.ApiElevationData.ElevationInstanceData.Select((elementInstanceData => elementInstanceData.InstanceGuid)).ToList();
			var setInstanceUids = synchronizationControllerItem.SubItems.Where((subItemToSynchronize => subItemToSynchronize.ElevationInstance.Task == ElevationInstanceTask.SetInstance)).Select((subItemToSynchronize => subItemToSynchronize.ElevationInstance.Guid)).ToList();
			return new Queue<Guid>(existingUids.Except(setInstanceUids));
		}

		/// <summary>
		/// Recreates <see cref="SynchronizationControllerSubItem"/>s and assigns <paramref name="fenestrationElements"/>
		/// </summary>
		private static List<SynchronizationControllerSubItem> RecreateSynchronizationControllerSubItems(Guid elevationGuid, IReadOnlyList<SynchronizationControllerSubItem> synchronizationControllerSubItems, IReadOnlyList<FenestrationElement<Element>> fenestrationElements)
		{
			// Each current element reuses the first still-valid earlier sub-item that the comparer
			// finds equal, or gets a new one. The output follows the order of
			// fenestrationElements.
			FenestrationElementComparer<Element> fenestrationElementComparer = new FenestrationElementComparer<Element>();


			List<SynchronizationControllerSubItem> rebuiltSynchronizationControllerSubItems = new List<SynchronizationControllerSubItem>();

			// Ignore invalid source objects to avoid InvalidObjectException
			foreach (FenestrationElement<Element> fenestrationElement in fenestrationElements.Where((fenestrationElement => fenestrationElement.Source.IsValidObject)))
			{
				SynchronizationControllerSubItem synchronizationControllerSubItem =
					synchronizationControllerSubItems.Where((filterItem => filterItem.FenestrationElement.Source.IsValidObject)).FirstOrDefault((filterItem => fenestrationElementComparer.Equals(filterItem.FenestrationElement, fenestrationElement))) ??
					CreateSynchronizationControllerSubItem(elevationGuid, fenestrationElement);

				rebuiltSynchronizationControllerSubItems.Add(synchronizationControllerSubItem);
			}

			return rebuiltSynchronizationControllerSubItems;
		}

		/// <summary>
		/// Create new <see cref="SynchronizationControllerSubItem"/> from <paramref name="elevationGuid"/> and <paramref name="fenestrationElement"/>
		/// </summary>
		private static SynchronizationControllerSubItem CreateSynchronizationControllerSubItem(Guid elevationGuid, FenestrationElement<Element> fenestrationElement)
		{
			SynchronizationControllerSubItem subItemWithInstance = new SynchronizationControllerSubItem(elevationGuid, fenestrationElement);
			// A non-empty origin instance guid starts the sub-item as SetInstance, otherwise it
			// starts as UnsetInstance. Sub-items created here never start as AddInstance.
			if (fenestrationElement.ElementOrigin is LogiKalElementOrigin origin && !origin.InstanceGuid.Equals(Guid.Empty))
			{
				subItemWithInstance.ElevationInstance.SetInstance(origin.InstanceGuid);
			}
			else
			{
				subItemWithInstance.ElevationInstance.UnsetInstance();
			}

			return subItemWithInstance;
		}

		/// <summary>
		/// Collect all elevated elements and create a <see cref="Dictionary{TKey,TValue}"/> of <see cref="FenestrationElement{T}"/> lists with key as <see cref="FenestrationElement{T}.ElementGuid"/>
		/// </summary>
		private static Dictionary<Guid, List<FenestrationElement<Element>>> GetOwnedRevitElevationEntriesWithVersions(Document document, Guid elementCreatorPlugin)
		{
			Dictionary<Guid, List<FenestrationElement<Element>>> result = new Dictionary<Guid, List<FenestrationElement<Element>>>();

			// Read, convert and store elements
			IEnumerable<FenestrationElement<Element>> matchedElements = FenestrationElementCollector.Collect(document);
			foreach (FenestrationElement<Element> matchedElement in matchedElements)
			{
				// Skip elevated families of different plugins
				if (!matchedElement.ElementCreatorPlugin.Equals(elementCreatorPlugin) && !matchedElement.ElementCreatorPlugin.Equals(Guid.Empty))
				{
					continue;
				}

				// Elements without a LogiKal origin, or whose origin has an empty elevation guid,
				// are not grouped.
				if (matchedElement.ElementOrigin is LogiKalElementOrigin origin && !origin.Guid.Equals(Guid.Empty))
				{
					if (!result.ContainsKey(origin.Guid))
					{
						result[origin.Guid] = new List<FenestrationElement<Element>>();
					}

					result[origin.Guid].Add(matchedElement);
				}
			}

			return result;
		}

		#endregion

		#region IEnumerable

		public IEnumerator<SynchronizationControllerItem> GetEnumerator()
		{
			// Enumerates the cached items in dictionary order. Calling Update while enumerating
			// invalidates the enumerator.
			return _synchronizationControllerItems.Values.GetEnumerator();
		}

		/// <summary>
		/// The non-generic enumerator forwards to the generic one.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
