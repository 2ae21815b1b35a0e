/*
 * Lets one thread block until a dialog is applied or cancelled. Each callback records the outcome
 * and signals an auto-reset event that WaitOne waits on.
 */
namespace Telmelia.BIM.Revit.Dialogs.Shared;

using System;
using System.Threading;
using Telmelia.BIM.Shared.MVVM;

public sealed class DialogResetEventHandler
{
    private readonly AutoResetEvent _autoResetEvent = new AutoResetEvent(false);

    public bool? DialogResult { get; private set; }

    public void OnApplyCallback(object sender, EventArgs args)
    {
        this.DialogResult = true;
        this._autoResetEvent.Set();
    }

    public void OnCancelCallback(object sender, EventArgs args)
    {
        this.DialogResult = false;
        this._autoResetEvent.Set();
    }

    public bool WaitOne(int millisecondsTimeout)
    {
        // A zero or negative timeout throws, so an infinite wait of -1 is not allowed.
        if (millisecondsTimeout <= 0)
            throw new ArgumentOutOfRangeException(nameof(millisecondsTimeout));

        // Returns false on timeout, and the event then resets itself after releasing one waiter.
        return this._autoResetEvent.WaitOne(millisecondsTimeout);
    }

    public void Reset()
    {
        // Clears the last outcome and any unconsumed signal before the next dialog.
        this.DialogResult = null;
        this._autoResetEvent.Reset();
    }
}
