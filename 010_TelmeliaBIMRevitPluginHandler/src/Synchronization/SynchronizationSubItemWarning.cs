/*
 * Warning tied to one sub-item together with its parent item, plus a target value that is stored
 * exactly as given.
 */
using System;

namespace Telmelia.BIM.Revit.PluginHandler.Synchronization
{
    public sealed class SynchronizationSubItemWarning : SynchronizationWarning
    {
        public SynchronizationSubItemWarning(SynchronizationControllerItem item, SynchronizationControllerSubItem subItem, SynchronizationSubItemWarningTarget warningTarget, string messsage, bool critical)
            : base(messsage, critical)
        {
            // Item and subItem are both required, but the constructor does not check that subItem
            // belongs to item.SubItems.
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
            this.SubItem = subItem ?? throw new ArgumentNullException(nameof(subItem));
            this.WarningTarget = warningTarget;
        }

        public SynchronizationControllerItem Item { get; }

        public SynchronizationControllerSubItem SubItem { get; }

        public SynchronizationSubItemWarningTarget WarningTarget { get; }
    }
}
