/*
 * Article categories, numbered implicitly from Unknown = 0 in declaration order. Each member's
 * position is therefore its stored value, and inserting or reordering a member changes every value
 * after it. Undefined (25) is a separate value from Unknown (0).
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    public enum LogiKalArticleType
    {
        Unknown,
        IsoProfile,
        Profile,
        Shell,
        Slat,
        Gasket,
        Connector,
        AccessoriesMeter,
        AccessoriesPiece,
        AccessoriesCuttedPiece,
        HardwareWindowSys,
        Hint,
        Cable,
        AssembledCable,
        AccessoryPair,
        Tool,
        Screws,
        HardwareDoorSys,
        Hardware,
        AuxiliaryArcticle,
        HardwareLiftSlidingDoor,
        GasketFrame,
        ConnectorProfile,
        AccessoryKg,
        AccessoryLiter,
        Undefined,
        SteelSheet,
        Insulation,
        AuxiliaryProfile,
        WoodenProfile,
        AccessoryQm,
        LockBar,
        AccessorySet,
        GlasQm,
        PanelQm
    }
}
