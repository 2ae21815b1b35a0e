namespace Telmelia.BIM.Shared.LogiKal
{
    /// <summary>
    /// Numbering is implicit, so Pattern1 is stored as 0, not 1.
    /// </summary>
    public enum LogiKalLinePattern
    {
        Pattern1,
        Pattern2,
        Pattern3,
        Pattern4,
        Pattern5,
        Pattern6,
        Pattern7,
        Pattern8,
        Pattern9,
        Pattern10,
        // The patterns' names, in the same order (018 DxfLinePatternFactory).
        DashDotDash = Pattern1,
        DotED = Pattern2,
        DashDotED = Pattern3,
        Dot = Pattern4,
        DashDotDotDash = Pattern5,
        DashED = Pattern6,
        SingleDashDotG = Pattern7,
        DoubleDashDotG = Pattern8,
        Dash = Pattern9,
        DotBA = Pattern10,
        Continuous = -1, // no dash array: LogiKalLinePatternConverter returns null for it
        Solid = Continuous,
        Dashed = Dash
    }
}
