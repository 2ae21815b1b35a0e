using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {
    /// <summary>
    /// Elevation controller item.
    /// </summary>
    public sealed class SynchronizationControllerItem {
        /// <summary>
        /// Only the Elevation Guid is needed
        /// </summary>
        /// <param name="elevationGuid"></param>
        public SynchronizationControllerItem(Guid elevationGuid) {
            // Identifier is fresh for every instance, so two items for the same elevation differ
            // by Identifier but share ElevationGuid.
            ElevationGuid = elevationGuid;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid Identifier { get; } = Guid.NewGuid();

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SynchronizationControllerItem"/> is synchronize.
        /// </summary>
        /// <value>
        ///   <c>true</c> if synchronize; otherwise, <c>false</c>.
        /// </value>
        public bool Synchronize { get; set; } = true;

        /// <summary>
        /// Gets the sub items.
        /// </summary>
        /// <value>
        /// The sub items.
        /// </value>
        public List<SynchronizationControllerSubItem> SubItems { get; } = new List<SynchronizationControllerSubItem>();

        /// <summary>
        /// Matches the ElevationGuid of each sub item this item groups; the constructor alone sets
        /// it.
        /// </summary>
        public Guid ElevationGuid { get; }

        /// <summary>
        /// The API Elevation data
        /// </summary>
        public ElevationData ApiElevationData { get; set; }

        /// <summary>
        /// Gets a value indicating whether a family symbol has been set.
        /// </summary>
        /// <value>
        /// <c>true</c> if a family symbol has been set; otherwise, <c>false</c>.
        /// </value>
        public bool HasFamilySymbol => this.MostRecentFamilySymbol != null;

        /// <summary>
        /// Gets the most recent family symbol.
        /// </summary>
        /// <value>
        /// The most recent family symbol.
        /// </value>
        public FamilySymbol MostRecentFamilySymbol { get; private set; }

        /// <summary>
        /// Tries to set the most recent family symbol.
        /// If there are no Family Symbols available the function returns false.
        /// </summary>
        public bool TrySetMostRecentFamilySymbol() {
            // The family must have been generated prior to this call!
            if (this.SubItems.Count == 0) {
                // Returning false here leaves MostRecentFamilySymbol as it was; a symbol set by an
                // earlier call is kept.
                return false;
            }

            // Keep only the elements that are still valid.
            var validItems = this.SubItems.Select(subItem => subItem.FenestrationElement).Where(information => information.Source.IsValidObject).ToList();

            // the timestamp is the key to identify/filter the matching symbols to the Elevation
            var filterdItems = validItems.Where(information => !String.IsNullOrEmpty(information.FamilyTimeStamp)).OrderByDescending(information => information.FamilyTimeStamp).ToList();

            // No timestamps available, fall back to all valid elements.
            if (filterdItems.Count == 0) {
                // With no timestamps the order is the order of SubItems, so the first instance in
                // that list supplies the symbol.
                filterdItems = validItems;
            }

            // OfType drops any valid source that is not a FamilyInstance, so the list can be empty
            // even when the valid elements are not.
            var familyInstances = filterdItems.Select(information => information.Source).OfType<FamilyInstance>().ToList();

            // No valid Family Symbol to find.
            if (familyInstances.Count == 0) {
                // Reached when all sources are invalid or none is a FamilyInstance; the previous
                // symbol is kept.
                return false;
            }

            // Set the most recent symbol
            this.MostRecentFamilySymbol = familyInstances[0].Symbol;

            // Only a successful call changes the symbol, so HasFamilySymbol can stay true after
            // later calls fail.
            return true;
        }
    }
}
