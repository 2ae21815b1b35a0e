/*
 * Groups the fenestration sub-items found for one elevation and carries a flag for whether that
 * elevation takes part in synchronization. TrySetMostRecentFamilySymbol reads the sub-items' Revit
 * elements to choose a family symbol, and HasFamilySymbol then reports whether one has been found.
 */
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public sealed class SynchronizationControllerItem
    {
        public SynchronizationControllerItem(Guid elevationGuid)
        {
            this.ElevationGuid = elevationGuid;
        }

        /// <summary>
        /// A new value is created for every instance, so two items for the same elevation are still
        /// told apart.
        /// </summary>
        public Guid Identifier { get; } = Guid.NewGuid();

        public bool Synchronize { get; set; } = true;

        public Guid ElevationGuid { get; }

        public ElevationData? ApiElevationData { get; set; }

        public List<SynchronizationControllerSubItem> SubItems { get; } = new List<SynchronizationControllerSubItem>();

        public bool HasFamilySymbol => this.MostRecentFamilySymbol != null;

        /// <summary>
        /// Set only by TrySetMostRecentFamilySymbol, so it stays null until that call succeeds, and
        /// a later failed call leaves the earlier symbol in place.
        /// </summary>
        public FamilySymbol? MostRecentFamilySymbol { get; private set; }

        public bool TrySetMostRecentFamilySymbol()
        {
            if (this.SubItems.Count == 0)
            {
                return false;
            }

            // Sub-items whose Revit element is no longer valid, such as a deleted element, are
            // dropped before anything else is done.
            var initialLoadInformations = this.SubItems
				.Select(subItem => subItem.FenestrationElement)
				.Where(information => information.Source.IsValidObject)
				.ToList();

			// Elements without a known origin or with an empty timestamp are left out, and the
			// rest are ordered by their timestamp string, highest first.
			List<FenestrationElement<Element>> loadInformations = initialLoadInformations
				.Select(information => (
					ElementCreationTimestamp: (information.ElementOrigin as IKnownElementOrigin)?.ElementCreationTimestamp,
					information: information
				))
				.Where(information => !string.IsNullOrEmpty(information.ElementCreationTimestamp))
				.OrderByDescending(information => information.ElementCreationTimestamp)
				.Select(information => information.information)
				.ToList();

			// The fallback to all valid elements applies only when none has a timestamp. If A has
			// no timestamp and B has one that is not a FamilyInstance, the result is false even
			// when A is a FamilyInstance.
			if (loadInformations.Count == 0)
			{
				loadInformations = initialLoadInformations;
			}

			var familyInstances = loadInformations
				.Select(information => information.Source)
				.OfType<FamilyInstance>()
				.ToList();

			if (familyInstances.Count == 0)
			{
				return false;
			}

			// The first family instance is taken, which is the one with the highest timestamp, or
			// the first valid sub-item when the fallback applied.
			this.MostRecentFamilySymbol = familyInstances[0].Symbol;
			return true;
		}
    }
}
