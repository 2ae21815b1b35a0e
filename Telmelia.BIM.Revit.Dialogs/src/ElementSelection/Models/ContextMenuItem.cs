/*
 * Describes one context menu entry: a required header, a command built from the supplied handler,
 * and a child list, initially empty, that can hold nested entries.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.Models
{
    public sealed class ContextMenuItem
    {
        public string ContextMenuItemHeader { get; }
        public List<ContextMenuItem> Items { get; } = new List<ContextMenuItem>();
        public RelayCommand ContextMenuItemCommand { get; }

        public ContextMenuItem(string header, EventHandler onExecute)
        {
            // The handler is checked before the header, so when both are null the exception names
            // onExecute.
            if (onExecute == null)
            {
                throw new ArgumentNullException(paramName: nameof(onExecute));
            }

            ContextMenuItemHeader = header ?? throw new ArgumentNullException(paramName: nameof(header));
            ContextMenuItemCommand = new RelayCommand(onExecute: onExecute);
        }
    }
}
