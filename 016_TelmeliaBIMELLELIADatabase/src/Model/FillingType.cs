namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Only Glass and Panel are accepted when building filling assignments.
    /// </summary>
    public enum FillingType
    {
        None = 0,
        Glass = 1,
        Panel = 2
    }
}
