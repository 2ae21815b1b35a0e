namespace Telmelia.BIM.Revit.LogiDll.Server
{
    /// <summary>
    /// Types of connector service arguments.
    /// </summary>
    public enum ConnectorServiceArgumentType
    {
        /// <summary>Non supported.</summary>
        Unknown,

        /// <summary>
        /// No doc comment given for this member.
        /// </summary>
        Entering,

        /// <summary>
        /// No doc comment given for this member.
        /// </summary>
        Leaving
    }
}
