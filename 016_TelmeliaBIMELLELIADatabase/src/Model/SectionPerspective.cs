namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Side from which a section is viewed.
    /// </summary>
    public enum SectionPerspective
    {
        Exterior,
        Interior
    }
}
