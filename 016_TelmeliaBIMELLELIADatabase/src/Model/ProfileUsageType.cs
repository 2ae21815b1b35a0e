namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Members after None take consecutive implicit values, so the order fixes their numbers.
    /// </summary>
    public enum ProfileUsageType
    {
        None = 0,
        MainProfile,
        Gasket,
        Accessory,
        Glass,
        OtherProfile,
        GlazingBeads,
        InsertionProfile,
        SashProfile,
        BottomConfiguration
    }
}
