/*
 * A warning bound to one SynchronizationControllerItem, which must not be null. The message and
 * critical flag go to the base class.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {
    public sealed class SynchronizationItemWarning : SynchronizationWarning {
        public SynchronizationItemWarning(SynchronizationControllerItem item, string messsage, bool critical) 
            : base(messsage, critical) {
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public SynchronizationControllerItem Item { get; }
    }
}
