/*
 * Immutable snapshot of chosen colors keyed by selection type, together with a lock mode, plus a
 * static rule that maps a requested selection type to the slot actually used under a given lock.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

public sealed class ColorSelection
{
    public IReadOnlyDictionary<ColorSelectionType, ModelColor> Colors { get; }
    public ColorSelectionLock ColorSelectionLock { get; }

    /// <summary>
    /// The default is empty with a Complete lock, so every lookup routed through
    /// PreferredColorSelectionType resolves to BaseColorOutside and finds nothing.
    /// </summary>
    public static ColorSelection Default { get; } = new(
        new Dictionary<ColorSelectionType, ModelColor>(),
        ColorSelectionLock.Complete);

    public ColorSelection(
        IReadOnlyDictionary<ColorSelectionType, ModelColor> colors,
        ColorSelectionLock colorSelectionLock)
    {
        Colors = colors ?? throw new ArgumentNullException(nameof(colors));
        ColorSelectionLock = colorSelectionLock;
    }

    public static ColorSelectionType PreferredColorSelectionType(
        ColorSelectionType colorSelectionType,
        ColorSelectionLock colorSelectionLock)
    {
        // Complete folds all four types into BaseColorOutside, Perspective keeps only the outside
        // and inside split (InsertionColorInside becomes BaseColorInside), and Separated keeps
        // each type as given; an unknown lock or, under Perspective, an unknown type throws.
        switch (colorSelectionLock)
        {
            case ColorSelectionLock.Complete:
                return ColorSelectionType.BaseColorOutside;
            case ColorSelectionLock.Perspective:
                switch (colorSelectionType)
                {
                    case ColorSelectionType.BaseColorOutside:
                    case ColorSelectionType.InsertionColorOutside:
                        return ColorSelectionType.BaseColorOutside;
                    case ColorSelectionType.BaseColorInside:
                    case ColorSelectionType.InsertionColorInside:
                        return ColorSelectionType.BaseColorInside;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(colorSelectionType), colorSelectionType, null);
                }
            case ColorSelectionLock.Separated:
                return colorSelectionType;
            default:
                throw new ArgumentOutOfRangeException(nameof(colorSelectionLock), colorSelectionLock, null);
        }
    }
}
