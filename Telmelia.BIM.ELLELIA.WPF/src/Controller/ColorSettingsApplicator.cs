/*
 * Copies a construction's colour lock and its four colour slots (base and insertion, outside and
 * inside) into a ColorSettings record, and back again. Saving writes a hex string, display name
 * and type for each slot, or clears all three when the slot has no colour. Loading restores the
 * lock only when one was stored and skips slots without a hex value. It resolves each remaining
 * hex against the colours of the construction's current suite item.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Core.Settings;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

public static class ColorSettingsApplicator
{
    public static void SaveColorTo(Construction fromConstruction, ColorSettings toColorSettings)
    {
        if (fromConstruction == null)
            throw new ArgumentNullException(nameof(fromConstruction));

        if (toColorSettings == null)
            throw new ArgumentNullException(nameof(toColorSettings));

        // The lock is stored as the enum's integer value and cast back in LoadColorFrom, so the
        // enum values must stay stable for stored settings to round-trip.
        toColorSettings.ColorLock = (int)fromConstruction.ColorSelection.ColorSelectionLock;

        SaveColorTo(fromConstruction, toColorSettings.BaseColorOutside, ColorSelectionType.BaseColorOutside);
        SaveColorTo(fromConstruction, toColorSettings.BaseColorInside, ColorSelectionType.BaseColorInside);

        SaveColorTo(fromConstruction, toColorSettings.InsertionColorOutside, ColorSelectionType.InsertionColorOutside);
        SaveColorTo(fromConstruction, toColorSettings.InsertionColorInside, ColorSelectionType.InsertionColorInside);
    }

    /// <summary>
    /// Clearing all three fields for an empty slot matters because LoadColorFrom checks only
    /// ColorHex for null to decide whether to restore a slot.
    /// </summary>
    private static void SaveColorTo(Construction fromConstruction, ColorSubSettings toDescription, ColorSelectionType selectionType)
    {
        var modelColor = fromConstruction.ColorSelection.GetColor(selectionType);
        if (modelColor != null)
        {
            toDescription.ColorHex = System.Drawing.ColorTranslator.ToHtml(modelColor.DatabaseColor.Color);
            toDescription.ColorDisplayName = modelColor.DisplayableName;
            toDescription.ColorType = (int)modelColor.ModelColorType;
        }
        else
        {
            toDescription.ColorHex = null;
            toDescription.ColorDisplayName = null;
            toDescription.ColorType = null;
        }
    }

    public static void LoadColorFrom(ColorSettings fromColorSettings, Construction toConstruction)
    {
        if (fromColorSettings == null)
            throw new ArgumentNullException(nameof(fromColorSettings));

        if (toConstruction == null)
            throw new ArgumentNullException(nameof(toConstruction));

        // ColorLock is nullable; with no stored value the construction keeps its current lock.
        if (fromColorSettings.ColorLock.HasValue)
            toConstruction.ColorSelection.ColorSelectionLock = (ColorSelectionLock)fromColorSettings.ColorLock.Value;

        // A slot saved as empty has a null hex, so it is skipped and the construction keeps
        // whatever colour that slot already has.
        if (fromColorSettings.BaseColorOutside.ColorHex != null)
            LoadColorFrom(fromColorSettings.BaseColorOutside, toConstruction, ColorSelectionType.BaseColorOutside);
        if (fromColorSettings.BaseColorInside.ColorHex != null)
            LoadColorFrom(fromColorSettings.BaseColorInside, toConstruction, ColorSelectionType.BaseColorInside);

        if (fromColorSettings.InsertionColorOutside.ColorHex != null)
            LoadColorFrom(fromColorSettings.InsertionColorOutside, toConstruction, ColorSelectionType.InsertionColorOutside);
        if (fromColorSettings.InsertionColorInside.ColorHex != null)
            LoadColorFrom(fromColorSettings.InsertionColorInside, toConstruction, ColorSelectionType.InsertionColorInside);
    }

    private static void LoadColorFrom(ColorSubSettings fromDescription, Construction toConstruction, ColorSelectionType selectionType)
    {
        // Candidates come only from the colours of the construction's current suite item, so a
        // colour saved under another suite matches only if this suite offers an equal colour.
        var colors = toConstruction.ElevationGridPayload.SystemContainer.Suite.Item.Colors;
        var descriptionColor = System.Drawing.ColorTranslator.FromHtml(fromDescription.ColorHex!);

        // The strictest match needs equal colour, equal type and equal display name. A stored null
        // ColorType never equals an int, so such entries cannot match here.
        var fullMatch = colors.FirstOrDefault(currentColor =>
        {
            if (currentColor.DatabaseColor.Color.Equals(descriptionColor))
            {
                if ((int)currentColor.ModelColorType == fromDescription.ColorType)
                    return fromDescription.ColorDisplayName == currentColor.DisplayableName;
            }

            return false;
        });

        // This is the fallback when the name differs: equal colour and type, with the first such
        // colour in the list winning.
        var rgbAndTypeMatch = colors.FirstOrDefault(currentColor =>
        {
            if (currentColor.DatabaseColor.Color.Equals(descriptionColor))
                return (int)currentColor.ModelColorType == fromDescription.ColorType;

            return false;
        });

        var rgbMatch = colors.FirstOrDefault(currentColor =>
        {
            return currentColor.DatabaseColor.Color.Equals(descriptionColor);
        });

        // For example, a saved colour with type 2 and name "X" picks an entry with the same
        // colour, type 2 and name "X" if one exists. Otherwise it takes the first entry with the
        // same colour and type 2, and otherwise the first entry with the same colour alone.
        var foundColorSetting = fullMatch ?? rgbAndTypeMatch ?? rgbMatch;
        toConstruction.ColorSelection.TrySetColor(selectionType, foundColorSetting!);
    }
}
