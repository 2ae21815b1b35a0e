/*
 * Records one pending action on an elevation instance as a task kind plus an instance Guid; each
 * method overwrites both together, so the Guid is non-empty only after SetInstance.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public sealed class ElevationInstaceAssignment
    {
        public ElevationInstaceAssignment()
        {
            // A new assignment starts as UnsetInstance with an empty Guid.
            UnsetInstance();
        }

        public Guid Guid { get; private set; }
        public ElevationInstanceTask Task { get; private set; }

        public void AddInstance()
        {
            // Adding has no existing instance yet, so any earlier Guid is cleared.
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
