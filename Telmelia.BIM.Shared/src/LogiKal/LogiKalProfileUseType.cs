/*
 * Ways a profile is used, numbered implicitly from Unknown = 0 in declaration order. Unknown is
 * therefore also the default value, and inserting a member shifts the numbers of every member
 * after it.
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    public enum LogiKalProfileUseType
    {
        Unknown,
        Frame,
        Sash,
        Adaptor,
        GlazingBead,
        Connector,
        GlazingGasket,
        Gasket,
        BottomAccessory,
        EspagRod,
        Accessory,
        GlazingBeadAccessory,
        GlassSupport,
        WallConnectionAccessory,
        CouplingAccessory,
        FrameRail,
        FrameAccessory,
        SashRail,
        Sleeve,
        AddOn,
        FrameGasket,
        MeetingStile,
        SetArticle,
        SheetMetal
    }
}
