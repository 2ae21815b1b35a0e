/*
 * Collects warnings about the pending synchronization between fenestration items and their linked
 * elevation data. SynchronizationWarning holds a message, a critical flag and the local time of
 * its creation. SynchronizationWarningAnalyzer walks the items of a SynchronizationController and
 * stores the warnings it finds. For each item it checks the linked elevation data, the placed
 * family instances and each sub item's instance assignment. Enumeration returns only that stored
 * list, so it reflects the controller as of the last AnalyzeProblems call.
 * SynchronizeInstancesResult pairs an elevation Guid with a success flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
	public abstract class SynchronizationWarning
	{
		/// <summary>
		/// Taken from DateTime.Now when the warning object is created, so it is local time, not
		/// UTC.
		/// </summary>
		public DateTime TimeStamp { get; } = DateTime.Now;

		protected SynchronizationWarning(string messsage, bool critical)
		{
			Messsage = messsage ?? throw new ArgumentNullException(nameof(messsage));
			Critical = critical;
		}

		public string Messsage { get; }
		
		public bool Critical { get; }
	}


	public sealed class SynchronizationWarningAnalyzer : IEnumerable<SynchronizationWarning>
	{
		private readonly SynchronizationController           _synchronizationController;
		private readonly EnvironmentSettings                 _environmentSettings;
		/// <summary>
		/// Filled by AnalyzeProblems; enumerating the analyzer reads only this list.
		/// </summary>
		private readonly List<SynchronizationWarning> _synchronizationWarnings = new List<SynchronizationWarning>();

		public SynchronizationWarningAnalyzer(SynchronizationController synchronizationController, EnvironmentSettings environmentSettings)
		{
			_synchronizationController = synchronizationController ?? throw new ArgumentNullException(nameof(synchronizationController));
			_environmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
		}

		public void AnalyzeProblems()
		{
			// Clearing first makes each call replace the previous results. AddRange runs the lazy
			// iterator below to the end, so all checks happen here and not during later
			// enumeration.
			_synchronizationWarnings.Clear();
			_synchronizationWarnings.AddRange(AnalyzeProblems(_synchronizationController));
		}

		private IEnumerable<SynchronizationWarning> AnalyzeProblems(SynchronizationController synchronizationController)
		{
			// The items are copied once so the emptiness check and the loop see the same set. With
			// no items, a single critical general warning is the whole result.
			var synchronizationItems = synchronizationController.ToList();
			if (synchronizationItems.Count == 0)
			{
				yield return new SynchronizationGeneralWarning(
					TranslationSingleton.Instance.Tx("Es konnten keine Fensterbauelemente gefunden werden.", 1000, 399, Array.Empty<string>()), true);
				yield break;
			}

			foreach (var synchronizationItem in synchronizationItems)
			{
				// A missing link is critical, but the loop still runs the remaining checks.
				// Because the Guid dictionaries then stay empty, each SetInstance sub item of such
				// an item also gets the critical "does not exist" warning.
				if (synchronizationItem.ApiElevationData is null)
				{
					var message =
						TranslationSingleton.Instance.Tx("Die verknüpfte Position konnte nicht gefunden werden.", 1000, 400, Array.Empty<string>());
					yield return new SynchronizationItemWarning(synchronizationItem, message, true);
				}

				bool hasSynchronizationItemFamilyInstances = synchronizationItem.SubItems.Count > 0;
				if (!hasSynchronizationItemFamilyInstances)
				{
					// Non-critical. The appended sentence depends on
					// ZeroInstanceElementsToAlternative, and the trailing space keeps the two
					// translated sentences apart.
					var message = TranslationSingleton.Instance.Tx("Es wurden keine Familieninstanzen platziert.", 1000, 401, Array.Empty<string>()) + " ";
					if (_environmentSettings.ZeroInstanceElementsToAlternative)
					{
						message += TranslationSingleton.Instance.Tx("Die Position wird beim Synchronisieren zur alternativen Position.", 1000, 417, Array.Empty<string>());
					}
					else
					{
						message += TranslationSingleton.Instance.Tx("Die Position wird beim Synchronisieren in den Papierkorb verschoben.", 1000, 418, Array.Empty<string>());
					}
					yield return new SynchronizationItemWarning(synchronizationItem, message, false);
				}

				// Both dictionaries are keyed by the linked instances' InstanceGuid. The counter
				// tracks how many SetInstance sub items point at each instance, and the second
				// holds the instances that no sub item has claimed.
				var elevationInstanceAssignmentCounter = new Dictionary<Guid, int>();
				var unusedElevationInstances = new Dictionary<Guid, ElevationInstanceData>();

				if (synchronizationItem.ApiElevationData is { })
				{
					// Both of these checks apply only when family instances exist, and both are
					// non-critical.
					if (synchronizationItem.ApiElevationData.IsDeleted && hasSynchronizationItemFamilyInstances)
					{
						var message =
							TranslationSingleton.Instance.Tx("Die verknüpfte Position befindet sich im Papierkorb und wird beim Synchronisieren gegebenenfalls wiederhergestellt.", 1000, 419, Array.Empty<string>());
						yield return new SynchronizationItemWarning(synchronizationItem, message, false);
					}

					if (synchronizationItem.ApiElevationData.IsAlternative && hasSynchronizationItemFamilyInstances)
					{
						var message =
							TranslationSingleton.Instance.Tx("Die verknüpfte Position ist alternativ und wird beim Synchronisieren gegebenenfalls zur regulären Position.", 1000, 420, Array.Empty<string>());
						yield return new SynchronizationItemWarning(synchronizationItem, message, false);
					}

					foreach (var elevationInstanceData in synchronizationItem.ApiElevationData.ElevationInstanceData)
					{
						// Dictionary.Add throws ArgumentException if the linked data lists the
						// same InstanceGuid twice.
						elevationInstanceAssignmentCounter.Add(elevationInstanceData.InstanceGuid, 0);
						unusedElevationInstances.Add(elevationInstanceData.InstanceGuid, elevationInstanceData);
					}
				}

				// This first pass counts every assignment before any sub item is judged, so the
				// duplicate warning below sees the final count. Guids that are not in the linked
				// data are skipped here.
				foreach (var instanceAssignment in
				         synchronizationItem.SubItems
				                            .Select(synchronizationSubItem => synchronizationSubItem.ElevationInstance)
				                            .Where(instanceAssignment =>
					                                   instanceAssignment.Task == ElevationInstanceTask.SetInstance))
				{
					if (elevationInstanceAssignmentCounter.TryGetValue(instanceAssignment.Guid, out var value))
					{
						elevationInstanceAssignmentCounter[instanceAssignment.Guid] = value + 1;
						unusedElevationInstances.Remove(instanceAssignment.Guid);
					}
				}

				foreach (var synchronizationSubItem in synchronizationItem.SubItems)
				{
					var instanceAssignment = synchronizationSubItem.ElevationInstance;

					switch (instanceAssignment.Task)
					{
						case ElevationInstanceTask.SetInstance:
							if (elevationInstanceAssignmentCounter.TryGetValue(instanceAssignment.Guid,
							                                                   out var numberOfAssignments))
							{
								// For example, if three sub items set the same Guid, its count is
								// 3 and each of the three gets a critical "(3x)" warning.
								if (numberOfAssignments >= 2)
								{
									var message = TranslationSingleton.Instance.Tx("Das gewählte Positionselement wurde mehrfach (#1x) zugewiesen.", 1000, 403, new[] { numberOfAssignments.ToString() });
									var subItemWarning = new SynchronizationSubItemWarning(
										synchronizationItem, synchronizationSubItem,
										SynchronizationSubItemWarningTarget.ApiInstance, message, true);
									yield return subItemWarning;
								}
							}
							else
							{
								// The Guid is not among the linked instances. This branch also
								// covers every SetInstance sub item of an item that has no linked
								// data.
								var message =
									TranslationSingleton.Instance.Tx("Das gewählte Positionselement existiert nicht.", 1000, 0, Array.Empty<string>());
								var subItemWarning = new SynchronizationSubItemWarning(
									synchronizationItem, synchronizationSubItem,
									SynchronizationSubItemWarningTarget.ApiInstance, message, true);
								yield return subItemWarning;
							}

							break;
						// Each UnsetInstance sub item gets its own critical warning.
						case ElevationInstanceTask.UnsetInstance:
							string unsetMessage =
								TranslationSingleton.Instance.Tx("Es wurde kein Positionselement zugewiesen.", 1000, 402, Array.Empty<string>());
							var unsetSubItemWarning = new SynchronizationSubItemWarning(
								synchronizationItem, synchronizationSubItem,
								SynchronizationSubItemWarningTarget.ApiInstance, unsetMessage, true);
							yield return unsetSubItemWarning;
							break;
						// Additions raise no per-sub-item warning; they are counted further down
						// against ElevationInstanceAddable.
						case ElevationInstanceTask.AddInstance:
							break;
						default:
							// A Task value outside the three handled ones ends the analysis with
							// this exception.
							throw new ArgumentOutOfRangeException(nameof(ElevationInstaceAssignment.Task),
							                                      instanceAssignment.Task, null);
					}
				}

				// For example, five linked instances with three assigned leave two unused and
				// yield a non-critical "(2x)" warning. Without family instances the warning is
				// skipped, and the zero-instance warning applies instead.
				if (hasSynchronizationItemFamilyInstances && unusedElevationInstances.Count > 0)
				{
					var message =
						TranslationSingleton.Instance.Tx("Es wurden Positionselemente (#1x) nicht zugewiesen. Beim Synchronisieren werden diese entfernt.", 1000, 404, new[] { unusedElevationInstances.Count.ToString() });
					yield return new SynchronizationItemWarning(synchronizationItem, message, false);
				}

				if (synchronizationItem.ApiElevationData != null)
				{
					// A locked item gets one critical warning and skips the fabrication lot check
					// below.
					if (synchronizationItem.ApiElevationData.IsLocked)
					{
						string message =
							TranslationSingleton.Instance.Tx("Die ausgewählte Position kann nicht synchronisiert werden, da sie aktuell gesperrt ist.", 1000, 543, Array.Empty<string>());
						yield return new SynchronizationItemWarning(synchronizationItem, message, true);
					}
					else
					{
						// Counts unused instances, which synchronization would remove, that are
						// marked not deletable and have a fabrication lot assigned.
						var elevationItemInstaceDataRemoveForbidden = unusedElevationInstances.Select(item => item.Value)
						                                                  .Count(item => !item.InstanceDeletable &&
							                                                  !string.IsNullOrEmpty(item
								                                                                        .AssignedFabricationLot));
						bool elevationItemRemoveForbidden =
							hasSynchronizationItemFamilyInstances && elevationItemInstaceDataRemoveForbidden > 0;

						var countElevationInstanceTaskAdd = synchronizationItem.SubItems.Count(item =>
							                                   item.ElevationInstance.Task ==
							                                   ElevationInstanceTask.AddInstance);

						// Critical when sub items request additions that the linked data does not
						// allow, or when protected unused instances would have to be removed.
						if ((!synchronizationItem.ApiElevationData.ElevationInstanceAddable &&
						     countElevationInstanceTaskAdd > 0) || elevationItemRemoveForbidden)
						{
							string message =
								TranslationSingleton.Instance.Tx("Es wurden Elementzuweisungen für Elemente geändert, welche mit einem Fertigungslos verknüpft sind, welches bereits den Status 'Produktion' oder 'Abgeschlossen' haben.", 1000, 544, Array.Empty<string>());
							yield return new SynchronizationItemWarning(synchronizationItem, message, true);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the list stored by the last AnalyzeProblems call; before the first call it is
		/// empty.
		/// </summary>
		public IEnumerator<SynchronizationWarning> GetEnumerator() => _synchronizationWarnings.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}


	public sealed class SynchronizeInstancesResult
	{
		public Guid ElevationGuid { get; }

		public bool Succeeded { get; }

		public SynchronizeInstancesResult(Guid elevationGuid, bool succeeded)
		{
			ElevationGuid = elevationGuid;
			Succeeded = succeeded;
		}
	}
}
