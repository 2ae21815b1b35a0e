namespace Telmelia.BIM.ELLELIA.Database.Model.Miter
{
    /// <summary>
    /// Whether profiles meet with a mitre or a connection joint.
    /// </summary>
    public enum ConnectionType
    {
        Mitre,
        Connection,
        // Names 017 uses: a cut joint is mitred, a fixed one a butt connection.
        Cut = Mitre,
        Fixed = Connection,
    }
}
