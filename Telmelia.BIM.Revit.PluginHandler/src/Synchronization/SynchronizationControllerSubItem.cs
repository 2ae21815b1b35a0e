/*
 * Links one fenestration element, which must not be null, to an elevation Guid. Each sub item gets
 * its own random Identifier and a fresh ElevationInstaceAssignment.
 */
using System;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.FenestrationElements;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {
    public sealed class SynchronizationControllerSubItem {
        public SynchronizationControllerSubItem(Guid elevationGuid, FenestrationElement<Element> fenestrationElement) {
            this.ElevationGuid = elevationGuid;
            this.FenestrationElement = fenestrationElement ?? throw new ArgumentNullException(nameof(fenestrationElement));
        }

        public Guid Identifier { get; } = Guid.NewGuid();
        public ElevationInstaceAssignment ElevationInstance { get; } = new ElevationInstaceAssignment();
        public Guid ElevationGuid { get; }
        /// <summary>
        /// SynchronizationControllerItem.TrySetMostRecentFamilySymbol reads this element's Source
        /// and FamilyTimeStamp to pick the item's family symbol.
        /// </summary>
        public FenestrationElement<Element> FenestrationElement { get; }
    }
}
