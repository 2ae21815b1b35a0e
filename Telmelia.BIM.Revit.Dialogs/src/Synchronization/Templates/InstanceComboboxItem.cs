/*
 * Immutable entry for the instance combobox. It holds a display header, a tooltip, an already-used
 * flag and the instance Guid, and all of them are set once in the constructor.
 */
using System;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.Templates
{
    public sealed class InstanceComboboxItem
    {
        public InstanceComboboxItem(Boolean alreadyUsed, String header, String toolTip, Guid instanceGuid)
        {
            this.AlreadyUsed = alreadyUsed;
            // A null header or tooltip throws here, so the get-only properties are never null once
            // the object exists.
            this.Header = header ?? throw new ArgumentNullException(nameof(header));
            this.ToolTip = toolTip ?? throw new ArgumentNullException(nameof(toolTip));
            this.InstanceGuid = instanceGuid;
        }

        public Boolean AlreadyUsed { get; }

        public String Header { get; }

        public String ToolTip { get; }

        public Guid InstanceGuid { get; }
    }
}
