/*
 * Observer that turns color selection changes into ChangedElement notifications for every element
 * of the construction's root grid. OnNext only marks that a change happened; OnCompleted then
 * notifies once per element and clears the mark, so an OnCompleted without a preceding OnNext does
 * nothing.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

public sealed class ColorSelectionNotificator : IObserver<ObjectInterchangedArguments<ColorSelection>>
{
    private readonly Construction _construction;
    private bool _changed;

    public ColorSelectionNotificator(Construction construction)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
    }

    public void OnNext(ObjectInterchangedArguments<ColorSelection> value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }
        _changed = true;
    }

    public void OnError(Exception error)
    {
        // Errors reported by the source are rethrown to whoever called OnError.
        throw error;
    }

    public void OnCompleted()
    {
        if (!_changed)
        {
            return;
        }
        _changed = false;
        foreach (var element in _construction.RootGrid.Elements)
        {
            // Notify the calculation so colors can be updated based on the color selection.
            _construction.TransactionHandler.Notify(
                new ConstructionArgument(ConstructionNotification.ChangedElement, element));
        }

    }
}
