/*
 * Turns a LogiKalMaterialType into an English label for display.
 */
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Revit.Core.ElevationModels;

public static class SystemTypeConverter
{
    /// <summary>
    /// Each listed series value maps to a fixed label, such as SeriesFacade giving "Curtain Wall".
    /// Every other value, including Unknown and any value not listed here, falls to the default
    /// case and gives "Unknown". A newly added material type also shows as "Unknown" until it gets
    /// its own case. The name hides object.ToString only as a static call: callers write
    /// SystemTypeConverter.ToString(value).
    /// </summary>
    public static string ToString(LogiKalMaterialType value)
    {
        switch (value)
        {
            case LogiKalMaterialType.SeriesAlu:
                return "Aluminium Windows/Doors";

            case LogiKalMaterialType.SeriesFacade:
                return "Curtain Wall";

            case LogiKalMaterialType.SeriesSteel:
                return "Steel Windows/Doors";

            case LogiKalMaterialType.SeriesHst:
                return "L/S/Dr";

            case LogiKalMaterialType.SeriesPlastic:
                return "Plastic Windows/Doors";

            case LogiKalMaterialType.Series3DImport:
                return "3D-Import";

            case LogiKalMaterialType.SeriesAluWood:
                return "Alu-wood windows/doors";

            case LogiKalMaterialType.SeriesMaterial:
                return "Material";

            case LogiKalMaterialType.SeriesRollerShutter:
                return "Roller Shutter";

            case LogiKalMaterialType.SeriesFlyscreen:
                return "Fly Screen";

            case LogiKalMaterialType.SeriesHstFlyScreen:
                return "L/S/Dr, Fly Screen";

            case LogiKalMaterialType.SeriesPosScaffold:
                return "Position Framework";

            case LogiKalMaterialType.SeriesParapet:
                return "Pocket Filler / Adaptor Field";

            case LogiKalMaterialType.SeriesWinterGarden:
                return "Conservatory";

            case LogiKalMaterialType.SeriesSubstructure:
                return "Substructure";

            case LogiKalMaterialType.SeriesShutter:
                return "Shutter";

            case LogiKalMaterialType.SeriesHstShutter:
                return "L/S/Dr, Shutters";

            default:
                return "Unknown";
        }
    }
}
