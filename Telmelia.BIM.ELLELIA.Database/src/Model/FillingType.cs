namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Only Glass and Panel are accepted when building filling assignments.
    /// </summary>
    public enum FillingType
    {
        None = 0,
        Glass = 1,
        Panel = 2,
        // Names other parts use for the same values (014, 018, 023).
        // 014 preselection configurators: resetting a side's filling type means the default glazing.
        Empty = Glass,
        Glazing = Glass,
        Infill = Glass,
        GlassId = Glass,
        Glas = Glass,
        Window = Glass,
        PanelId = Panel,
        Paneel = Panel,
    }
}
