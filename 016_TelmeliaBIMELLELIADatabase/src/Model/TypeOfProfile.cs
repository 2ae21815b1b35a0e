namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Kind of profile a section is built from.
    /// </summary>
    public enum TypeOfProfile
    {
        BaseProfile,
        DoubleCasementProfile,
        BottomProfile
    }
}
