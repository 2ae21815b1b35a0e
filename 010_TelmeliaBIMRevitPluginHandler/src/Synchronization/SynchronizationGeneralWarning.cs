/*
 * Warning about the synchronization as a whole rather than about one item or sub-item.
 */
namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public sealed class SynchronizationGeneralWarning : SynchronizationWarning
    {
        public SynchronizationGeneralWarning(string messsage, bool critical)
            : base(messsage, critical)
        {
        }
    }
}
