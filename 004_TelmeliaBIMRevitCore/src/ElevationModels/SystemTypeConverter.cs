using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Revit.Core.ElevationModels;

/// <summary>
/// Maps material types to display labels; any unlisted value, Unknown included, yields "Unknown".
/// </summary>
public static class SystemTypeConverter
{
    /// <summary>
    /// Adding an enum member without a case here silently shows "Unknown".
    /// </summary>
    public static string ToString(LogiKalMaterialType value)
    {
        switch (value)
        {
            case LogiKalMaterialType.Aluminium:
                return "Aluminium Windows/Doors";

            case LogiKalMaterialType.CurtainWall:
                return "Curtain Wall";

            case LogiKalMaterialType.Steel:
                return "Steel Windows/Doors";

            case LogiKalMaterialType.LSDr:
                return "L/S/Dr";

            case LogiKalMaterialType.PVC:
                return "Plastic Windows/Doors";

            case LogiKalMaterialType.ThreeDimensionalImport:
                return "3D-Import";

            case LogiKalMaterialType.AluWood:
                return "Alu-wood windows/doors";

            case LogiKalMaterialType.Material:
                return "Material";

            case LogiKalMaterialType.RollerShutter:
                return "Roller Shutter";

            case LogiKalMaterialType.FlyScreen:
                return "Fly Screen";

            case LogiKalMaterialType.LSDrFlyScreen:
                return "L/S/Dr, Fly Screen";

            case LogiKalMaterialType.PositionFramework:
                return "Position Framework";

            case LogiKalMaterialType.PocketFillerAdaptorField:
                return "Pocket Filler / Adaptor Field";

            case LogiKalMaterialType.Conservatory:
                return "Conservatory";

            case LogiKalMaterialType.Substructure:
                return "Substructure";

            case LogiKalMaterialType.Shutter:
                return "Shutter";

            case LogiKalMaterialType.LSDrShutter:
                return "L/S/Dr, Shutters";

            default:
                return "Unknown";
        }
    }
}
