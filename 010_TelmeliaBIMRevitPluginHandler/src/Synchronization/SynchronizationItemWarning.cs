/*
 * Warning attached to one SynchronizationControllerItem, while the base class keeps the message
 * and the critical flag.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public sealed class SynchronizationItemWarning : SynchronizationWarning
    {
        public SynchronizationItemWarning(SynchronizationControllerItem item, string messsage, bool critical)
            : base(messsage, critical)
        {
            // A null item throws, so this warning always refers to an item.
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public SynchronizationControllerItem Item { get; }
    }
}
