namespace Telmelia.BIM.ELLELIA.IFC
{
    /// <summary>
    /// Schema versions a caller can choose.
    /// </summary>
    public enum IfcVersion
    {
        Ifc2x3,
        Ifc4
    }

    /// <summary>
    /// Kinds of building element that can be exported.
    /// </summary>
    public enum IfcElevationType
    {
        Window,
        Door,
        CurtainWall,
        // The editor's guess when it finds neither door nor sliding sashes nor a curtain wall: an ordinary window.
        Undefined = Window
    }
}
