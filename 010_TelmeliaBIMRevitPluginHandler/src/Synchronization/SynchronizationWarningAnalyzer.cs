/*
 * Turns the current state of a synchronization controller into a list of warnings that callers can
 * enumerate. AnalyzeProblems() must be called first. It clears the list and fills it by running
 * the lazy private iterator to the end, so each call produces a fresh snapshot. For each
 * synchronization item the iterator checks the linked elevation data, whether family instances
 * were placed, and how each sub-item's elevation-instance assignment matches the instances offered
 * by the elevation data. Every warning carries a critical flag chosen per case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
	public sealed class SynchronizationWarningAnalyzer : IEnumerable<SynchronizationWarning>
	{
		private readonly SynchronizationController _synchronizationController;
		private readonly EnvironmentSettings _environmentSettings;
		private readonly List<SynchronizationWarning> _synchronizationWarnings = new List<SynchronizationWarning>();

		public SynchronizationWarningAnalyzer(SynchronizationController synchronizationController, EnvironmentSettings environmentSettings)
		{
			_synchronizationController = synchronizationController ?? throw new ArgumentNullException(nameof(synchronizationController));
			_environmentSettings = environmentSettings ?? throw new ArgumentNullException(nameof(environmentSettings));
		}

		public void AnalyzeProblems()
		{
			// Clearing first keeps warnings from an earlier call from accumulating. AddRange
			// drives the iterator fully, so all warnings exist before anyone enumerates.
			_synchronizationWarnings.Clear();
			_synchronizationWarnings.AddRange(AnalyzeProblems(_synchronizationController));
		}

		private IEnumerable<SynchronizationWarning> AnalyzeProblems(SynchronizationController synchronizationController)
		{
			// The controller is materialised once, so the empty check and the loop enumerate it
			// only a single time.
			var synchronizationItems = synchronizationController.ToList();

			// With no items at all, one critical general warning is returned and nothing else is
			// checked.
			if (synchronizationItems.Count == 0)
			{
				yield return new SynchronizationGeneralWarning(GlobalTranslation.Instance.Tx("Es konnten keine Fensterbauelemente gefunden werden."), true);
				yield break;
			}

			foreach (var synchronizationItem in synchronizationItems)
			{
				// Missing elevation data is critical but does not end the checks for this item.
				// Both dictionaries then stay empty, so every SetInstance sub-item below is also
				// reported as pointing to a non-existent element.
				if (synchronizationItem.ApiElevationData == null)
				{
					var tx = GlobalTranslation.Instance.Tx("Die verknüpfte Position konnte nicht gefunden werden.");
					yield return new SynchronizationItemWarning(synchronizationItem, tx, true);
				}

				var hasSynchronizationItemFamilyInstances = synchronizationItem.SubItems.Count > 0;
				if (!hasSynchronizationItemFamilyInstances)
				{
					// Having no placed instances is non-critical. The added sentence depends on
					// ZeroInstanceElementsToAlternative: either the elevation becomes alternative
					// or it is moved to the recycle bin.
					var tx = GlobalTranslation.Instance.Tx("Es wurden keine Familieninstanzen platziert.") + " ";
					tx += _environmentSettings.SynchronizationSettings.ZeroInstanceElementsToAlternative ? GlobalTranslation.Instance.Tx("Die Position wird beim Synchronisieren zur alternativen Position.") : GlobalTranslation.Instance.Tx("Die Position wird beim Synchronisieren in den Papierkorb verschoben.");

					yield return new SynchronizationItemWarning(synchronizationItem, tx, false);
				}

				// Both dictionaries are keyed by instance Guid. The counter starts every offered
				// instance at 0, and the second dictionary shrinks to the instances nobody
				// assigned. Add throws if the elevation data lists the same Guid twice.
				var elevationInstanceAssignmentCounter = new Dictionary<Guid, int>();
				var unusedElevationInstances = new Dictionary<Guid, ElevationInstanceData>();
				if (synchronizationItem.ApiElevationData != null)
				{
					// The deleted and alternative notices are only emitted when instances were
					// placed, because only then does synchronizing restore or promote the
					// elevation.
					if (synchronizationItem.ApiElevationData.IsDeleted && hasSynchronizationItemFamilyInstances)
					{
						var tx = GlobalTranslation.Instance.Tx("Die verknüpfte Position befindet sich im Papierkorb und wird beim Synchronisieren gegebenenfalls wiederhergestellt.");
						yield return new SynchronizationItemWarning(synchronizationItem, tx, false);
					}

					if (synchronizationItem.ApiElevationData.IsAlternative && hasSynchronizationItemFamilyInstances)
					{
						var tx = GlobalTranslation.Instance.Tx("Die verknüpfte Position ist alternativ und wird beim Synchronisieren gegebenenfalls zur regulären Position.");
						yield return new SynchronizationItemWarning(synchronizationItem, tx, false);
					}

					foreach (var elevationInstanceData in synchronizationItem.ApiElevationData.ElevationInstanceData)
					{
						elevationInstanceAssignmentCounter.Add(elevationInstanceData.InstanceGuid, 0);
						unusedElevationInstances.Add(elevationInstanceData.InstanceGuid, elevationInstanceData);
					}
				}

				// Only SetInstance assignments are counted. Guids that the elevation data does not
				// offer are skipped here and reported in the next loop.
				var assignedElevationInstances = synchronizationItem.SubItems.Select(synchronizationSubItem => synchronizationSubItem.ElevationInstance).Where(instanceAssignment => instanceAssignment.Task == ElevationInstanceTask.SetInstance);
				foreach (var instanceAssignment in assignedElevationInstances)
				{
					if (elevationInstanceAssignmentCounter.TryGetValue(instanceAssignment.Guid, out var counter))
					{
						elevationInstanceAssignmentCounter[instanceAssignment.Guid] = counter + 1;
						unusedElevationInstances.Remove(instanceAssignment.Guid);
					}
				}

				foreach (var synchronizationSubItem in synchronizationItem.SubItems)
				{
					var elementAssignment = synchronizationSubItem.ElevationInstance;
					switch (elementAssignment.Task)
					{
						case ElevationInstanceTask.SetInstance:
							if (elevationInstanceAssignmentCounter.TryGetValue(elementAssignment.Guid, out var instanceAssignmentCount))
							{
								// A count of 1 is the normal case. If two sub-items both set
								// instance A, its count is 2, and each of those sub-items gets its
								// own critical warning quoting 2.
								if (instanceAssignmentCount >= 2)
								{
									var txSetInstance = GlobalTranslation.Instance.Tx("Das gewählte Positionselement wurde mehrfach (#1x) zugewiesen.", instanceAssignmentCount.ToString());
									yield return new SynchronizationSubItemWarning(synchronizationItem, synchronizationSubItem, SynchronizationSubItemWarningTarget.ApiInstance, txSetInstance, true);
								}
							}
							else
							{
								var txSetInstance = GlobalTranslation.Instance.Tx("Das gewählte Positionselement existiert nicht.");
								yield return new SynchronizationSubItemWarning(synchronizationItem, synchronizationSubItem, SynchronizationSubItemWarningTarget.ApiInstance, txSetInstance, true);
							}
							break;

						case ElevationInstanceTask.UnsetInstance:
							// A sub-item left without an assignment is critical.
							var tx = GlobalTranslation.Instance.Tx("Es wurde kein Positionselement zugewiesen.");
							yield return new SynchronizationSubItemWarning(synchronizationItem, synchronizationSubItem, SynchronizationSubItemWarningTarget.ApiInstance, tx, true);
							break;

						case ElevationInstanceTask.AddInstance:
							// Eine Warnung ist für dieses Synchronisationselement nicht nötig.
							break;

						default:
							// Any other task value throws, and the exception escapes from
							// AnalyzeProblems() while AddRange is enumerating.
							throw new ArgumentOutOfRangeException(nameof(elementAssignment.Task), elementAssignment.Task, null);
					}
				}

				// Unused instances are only reported when family instances exist. For example,
				// elevation data offering A, B and C with sub-items setting only A quotes 2 in the
				// message.
				if (hasSynchronizationItemFamilyInstances && unusedElevationInstances.Count > 0)
				{
					var tx = GlobalTranslation.Instance.Tx("Es wurden Positionselemente (#1x) nicht zugewiesen. Beim Synchronisieren werden diese entfernt.", unusedElevationInstances.Count.ToString());
					yield return new SynchronizationItemWarning(synchronizationItem, tx, false);
				}
			}
		}

		public IEnumerator<SynchronizationWarning> GetEnumerator()
		{
			// Returns the list built by the most recent AnalyzeProblems() call, which is empty
			// before the first call.
			return _synchronizationWarnings.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
