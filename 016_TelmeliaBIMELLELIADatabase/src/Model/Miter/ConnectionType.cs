namespace Telmelia.BIM.ELLELIA.Database.Model.Miter
{
    /// <summary>
    /// Whether profiles meet with a mitre or a connection joint.
    /// </summary>
    public enum ConnectionType
    {
        Mitre,
        Connection
    }
}
