/*
 * A warning bound to an item and one of its sub items, neither of which may be null, plus a
 * SynchronizationSubItemWarningTarget value. The message and critical flag go to the base class.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization {
    public sealed class SynchronizationSubItemWarning : SynchronizationWarning {
        public SynchronizationSubItemWarning(SynchronizationControllerItem item, SynchronizationControllerSubItem subItem, SynchronizationSubItemWarningTarget warningTarget, string messsage, bool critical)
            : base(messsage, critical) {
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
            this.SubItem = subItem ?? throw new ArgumentNullException(nameof(subItem));

            // Unlike the item and sub item, the target is not checked for null.
            this.WarningTarget = warningTarget;
        }

        public SynchronizationControllerItem Item { get; }
        public SynchronizationControllerSubItem SubItem { get; }
        public SynchronizationSubItemWarningTarget WarningTarget { get; }
    }
}
