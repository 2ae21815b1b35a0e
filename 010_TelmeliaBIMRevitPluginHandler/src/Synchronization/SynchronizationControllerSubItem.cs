/*
 * Links one fenestration element to the elevation it belongs to, forming an entry in a
 * SynchronizationControllerItem's SubItems list.
 */
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Autodesk.Revit.DB;
using System;

#nullable enable

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public sealed class SynchronizationControllerSubItem
    {
        public SynchronizationControllerSubItem(Guid elevationGuid, FenestrationElement<Element> fenestrationElement)
        {
            this.ElevationGuid = elevationGuid;
            this.FenestrationElement = fenestrationElement ?? throw new ArgumentNullException(nameof(fenestrationElement));
        }

        /// <summary>
        /// A new value is created on every construction, so sub-items stay distinct even when their
        /// elevation and element match.
        /// </summary>
        public Guid Identifier { get; } = Guid.NewGuid();

        public Guid ElevationGuid { get; }

        public FenestrationElement<Element> FenestrationElement { get; }

        /// <summary>
        /// Each sub-item gets its own assignment object at construction, and the property has no
        /// setter.
        /// </summary>
        public ElevationInstaceAssignment ElevationInstance { get; } = new ElevationInstaceAssignment();
    }
}
