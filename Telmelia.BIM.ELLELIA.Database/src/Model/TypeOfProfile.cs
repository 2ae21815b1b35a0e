namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Kind of profile a section is built from.
    /// </summary>
    public enum TypeOfProfile
    {
        BaseProfile,
        DoubleCasementProfile,
        BottomProfile,
        // Names other parts use for the same three kinds (GetTypeOfProfile): plain profiles (014, 017, 023),
        // double casement or connecting profiles (017 Profile, Mullion, SupportProfile), bottom profiles.
        Base = BaseProfile,
        Frame = BaseProfile,
        Normal = BaseProfile,
        Standard = BaseProfile,
        None = BaseProfile,
        PortalProfile = BaseProfile,
        Casement = BaseProfile,
        Sash = BaseProfile,
        Glazing = BaseProfile,
        IfcElasticElement = BaseProfile,
        DoubleCasement = DoubleCasementProfile,
        Profile = DoubleCasementProfile,
        Mullion = DoubleCasementProfile,
        SupportProfile = DoubleCasementProfile,
        Bottom = BottomProfile,
        BTProfile = BottomProfile,
        Transom = BottomProfile,
        Rabbet = BottomProfile,
        Sill = BottomProfile,
    }
}
