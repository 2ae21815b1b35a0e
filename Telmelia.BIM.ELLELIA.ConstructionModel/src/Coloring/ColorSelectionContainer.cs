/*
 * Mutable store of colors per selection type plus a lock mode, which publishes before-and-after
 * ColorSelection snapshots to subscribers whenever it changes. Reads and writes route the
 * requested type through ColorSelection.PreferredColorSelectionType unless the caller asks to
 * ignore the lock, so under a Complete lock every locked write lands in the BaseColorOutside slot.
 * Each mutating method takes a snapshot, changes state, takes a second snapshot, then calls OnNext
 * followed by OnCompleted; ColorSelectionNotificator uses that pair to react once per change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Observable;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

public sealed class ColorSelectionContainer : IObservable<ObjectInterchangedArguments<ColorSelection>>
{
    /// <summary>
    /// Holds only the slots that were written; changing the lock never moves stored colors, so
    /// switching from Separated to Complete hides inside and insertion entries from locked reads
    /// without discarding them.
    /// </summary>
    private readonly Dictionary<ColorSelectionType, ModelColor> _storedColors = [];
    private ColorSelectionLock _colorSelectionLock = ColorSelection.Default.ColorSelectionLock;

    private readonly ObserverManager<ObjectInterchangedArguments<ColorSelection>>
        _observerManager = new();

    public ModelColor GetColor(ColorSelectionType colorSelectionType, bool explicitGetIgnoringLock = false)
    {
        var preferredColorSelectionType = explicitGetIgnoringLock
            ? colorSelectionType
            : ColorSelection.PreferredColorSelectionType(colorSelectionType, ColorSelectionLock);

        // A slot that was never written yields null instead of throwing.
        return _storedColors.TryGetValue(preferredColorSelectionType, out var color) ? color : null;
    }

    public bool TrySetColor(
        ColorSelectionType colorSelectionType,
        ModelColor modelColor,
        bool explicitSetIgnoringLock = false)
    {
        var preferredColorSelectionType = explicitSetIgnoringLock
            ? colorSelectionType
            : ColorSelection.PreferredColorSelectionType(colorSelectionType, ColorSelectionLock);

        var currentColor = _storedColors.TryGetValue(preferredColorSelectionType, out var color) ? color : null;
        // Writing the color already held by the resolved slot, or null into an empty slot, returns
        // false and sends no notification.
        if (modelColor == currentColor)
        {
            return false;
        }

        var beforeState = CreateState();
        // A null color is stored as a key with a null value, unlike Reset, which removes the keys.
        _storedColors[preferredColorSelectionType] = modelColor;
        var afterState = CreateState();

        _observerManager.OnNext(new ObjectInterchangedArguments<ColorSelection>(beforeState, afterState));
        _observerManager.OnCompleted();
        return true;
    }

    public ModelColor this[ColorSelectionType colorSelectionType]
    {
        get => GetColor(colorSelectionType);
    }

    public ColorSelectionLock ColorSelectionLock
    {
        get => _colorSelectionLock;
        set
        {
            // Assigning the current lock again sends no notification.
            if (_colorSelectionLock == value)
            {
                return;
            }

            var beforeState = CreateState();
            _colorSelectionLock = value;
            var afterState = CreateState();

            _observerManager.OnNext(new ObjectInterchangedArguments<ColorSelection>(beforeState, afterState));
            _observerManager.OnCompleted();
        }
    }

    public void Reset()
    {
        // Reset notifies on every call, even when nothing is stored and the lock is already the
        // default.
        var beforeState = CreateState();
        _colorSelectionLock = ColorSelection.Default.ColorSelectionLock;
        _storedColors.Clear();
        var afterState = CreateState();

        _observerManager.OnNext(new ObjectInterchangedArguments<ColorSelection>(beforeState, afterState));
        _observerManager.OnCompleted();
    }

    // Updates the colors of the current color selection to the ones given if we have a color for this selection type.
    public void SetIdenticalColors(IReadOnlyList<ModelColor> colors)
    {
        if (colors == null)
        {
            throw new ArgumentNullException(nameof(colors));
        }

        // With nothing stored there is nothing to remap, so the method returns without notifying.
        if (_storedColors.Count == 0)
        {
            return;
        }

        var beforeState = CreateState();
        _storedColors.Clear();
        // The loop reads the snapshot because the live dictionary was just cleared; entries that
        // hold null or have no match in colors are dropped, not kept.
        foreach (var color in beforeState.Colors)
        {
            if (color.Value == null)
            {
                continue;
            }
            // A candidate matches when its database color equals the stored one; among the
            // matches, one with the same ModelColorType wins, otherwise the first. For example, if
            // X is stored with type T and colors contains X with type U and then X with type T,
            // the entry with type T is chosen.
            var colorsInSameColorGroup = colors
                .Where((currentColor) => currentColor.DatabaseColor.Color.Equals(color.Value.DatabaseColor.Color))
                .ToList();
            var replacementColor = colorsInSameColorGroup
                .FirstOrDefault((currentColor) => currentColor.ModelColorType.Equals(color.Value.ModelColorType))
                ?? colorsInSameColorGroup.FirstOrDefault();
            
            if (replacementColor == null)
            {
                continue;
            }
            _storedColors.Add(color.Key, replacementColor);
        }
        var afterState = CreateState();

        _observerManager.OnNext(new ObjectInterchangedArguments<ColorSelection>(beforeState, afterState));
        _observerManager.OnCompleted();
    }
    
    public void ApplyFrom(ColorSelectionContainer colorSelectionContainer)
    {
        if (colorSelectionContainer == null)
        {
            throw new ArgumentNullException(nameof(colorSelectionContainer));
        }
        var beforeState = CreateState();
        // Copies the other container's lock and raw entries directly, bypassing lock resolution,
        // and notifies even when nothing differs.
        _colorSelectionLock = colorSelectionContainer._colorSelectionLock;
        _storedColors.Clear();
        foreach (var keyValuePair in colorSelectionContainer._storedColors)
        {
            _storedColors.Add(keyValuePair.Key, keyValuePair.Value);
        }
        var afterState = CreateState();

        _observerManager.OnNext(new ObjectInterchangedArguments<ColorSelection>(beforeState, afterState));
        _observerManager.OnCompleted();
    }

    private ColorSelection CreateState()
    {
        // The copy keeps each snapshot unaffected by later changes to _storedColors.
        var colors = _storedColors.ToDictionary((storedColor) => storedColor.Key, (storedColor) => storedColor.Value);
        var currentColorSelectionLock = _colorSelectionLock;
        return new ColorSelection(colors, currentColorSelectionLock);
    }

    public IDisposable Subscribe(IObserver<ObjectInterchangedArguments<ColorSelection>> observer)
    {
        if (observer == null)
        {
            throw new ArgumentNullException(nameof(observer));
        }

        return _observerManager.Subscribe(observer);
    }
}
