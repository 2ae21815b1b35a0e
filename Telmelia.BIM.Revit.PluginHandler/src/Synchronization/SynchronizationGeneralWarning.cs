/*
 * A warning tied to no item, which passes its message and critical flag straight to the base
 * class.
 */
namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {
    public sealed class SynchronizationGeneralWarning : SynchronizationWarning {
        public SynchronizationGeneralWarning(string messsage, bool critical) 
            : base(messsage, critical) {
        }
    }
}
