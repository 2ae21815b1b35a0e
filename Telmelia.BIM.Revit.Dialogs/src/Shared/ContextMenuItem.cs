/*
 * Holds one context menu entry: its header text, a command wrapping the supplied handler, and
 * child entries forming a submenu.
 */
namespace Telmelia.BIM.Revit.Dialogs.Shared;

using System;
using System.Collections.Generic;
using Telmelia.BIM.Shared.MVVM;

public sealed class ContextMenuItem
{
    public ContextMenuItem(string header, EventHandler onExecute)
    {
        // Both arguments must be non-null, and a null throws before any property is set.
        ArgumentNullException.ThrowIfNull(onExecute);
        this.Header = header ?? throw new ArgumentNullException(nameof(header));
        this.Command = new RelayCommand(onExecute);
    }

    public string Header { get; }

    public RelayCommand Command { get; }

    public List<ContextMenuItem> Items { get; } = new();
}
