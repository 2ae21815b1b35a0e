/*
 * Holds one pending instruction for an elevation instance: a Guid and a task that says whether to
 * add a new instance, set a given instance or unset it. Each method overwrites both values
 * together, and a new object starts in the unset state.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public sealed class ElevationInstaceAssignment
    {
        public ElevationInstaceAssignment()
        {
            UnsetInstance();
        }

        public Guid Guid { get; private set; }

        public ElevationInstanceTask Task { get; private set; }

        public void AddInstance()
        {
            Guid = Guid.Empty;
            Task = ElevationInstanceTask.AddInstance;
        }

        public void SetInstance(Guid instanceGuid)
        {
            Guid = instanceGuid;
            Task = ElevationInstanceTask.SetInstance;
        }

        public void UnsetInstance()
        {
            Guid = Guid.Empty;
            Task = ElevationInstanceTask.UnsetInstance;
        }
    }
}
