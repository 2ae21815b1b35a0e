/*
 * Colour or finish kinds, numbered implicitly from Unknown = 0 in declaration order. None (14) is
 * a separate value from Unknown.
 */
namespace Telmelia.BIM.Shared.LogiKal
{
    public enum LogiKalColorType
    {
        Unknown,
        Raw,
        Ev1,
        C34,
        Ral,
        E2,
        Free,
        Painted,
        Anodized,
        Ncs,
        E2Ev1,
        E2C34,
        E6Ev1,
        E6C34,
        None,
        RalAll,
        ProjectColor,
        RawPaintedLater,
        Coater,
        Lamination,
        M2RalEloxal,
        M2Ral,
        M2Eloxal,
        LikeElement,
        LaminationSpecialOrder,
        RollerShutterHousing
    }
}
