namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Undefined is 0, so a default value means no orientation.
    /// </summary>
    public enum Alignment
    {
        Undefined = 0,
        Vertical,
        Horizontal
    }
}
