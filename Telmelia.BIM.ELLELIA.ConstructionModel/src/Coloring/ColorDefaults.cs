/*
 * Supplies fixed display colors for frame materials and two translated labels, and maps a material
 * type to its color, falling back to the aluminum color when a type has no mapping.
 */
using System.Drawing;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

public static class ColorDefaults
{
    public static string TextWithoutColor { get; } = GlobalTranslation.Instance.Tx("Ohne", 900, 620);
    public static string TextDefaultColorGroup { get; } = GlobalTranslation.Instance.Tx("Standard", 900, 650);

    public static Color ColorMaterialAluminum { get; } = Color.FromArgb(100, 100, 100);
    public static Color ColorMaterialSteel { get; } = Color.FromArgb(67, 70, 75);
    public static Color ColorMaterialPvc { get; } = Color.FromArgb(241, 240, 234);
    public static Color ColorMaterialWood { get; } = Color.FromArgb(133, 94, 66);
    /// <summary>
    /// Glass is the only color here with an explicit alpha of 100, so it renders partly
    /// transparent, and neither lookup method below returns it.
    /// </summary>
    public static Color ColorMaterialGlass { get; } = Color.FromArgb(100, 166, 202, 240);

    public static Color ColorMaterialDefault => ColorMaterialAluminum;

    public static Color GetColorByMaterialOrDefault(LogiKalMaterialType materialType)
    {
        var color = GetColorByMaterial(materialType);
        // Any material type outside the four series cases makes GetColorByMaterial yield null, so
        // this returns the aluminum color (100, 100, 100) instead.
        return color ?? ColorMaterialDefault;
    }

    /// <summary>
    /// Returning null instead of a fallback lets a caller tell an unmapped material apart from one
    /// that maps to aluminum.
    /// </summary>
    public static Color? GetColorByMaterial(LogiKalMaterialType materialType)
    {
        switch (materialType)
        {
            case LogiKalMaterialType.SeriesAlu:
                return ColorMaterialAluminum;
            case LogiKalMaterialType.SeriesSteel:
                return ColorMaterialSteel;
            case LogiKalMaterialType.SeriesPlastic:
                return ColorMaterialPvc;
            case LogiKalMaterialType.SeriesWood:
                return ColorMaterialWood;
            default:
                return null;
        }
    }
}
