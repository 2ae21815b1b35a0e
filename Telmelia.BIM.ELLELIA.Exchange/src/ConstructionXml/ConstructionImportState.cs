namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

/// <summary>
///     ConstructionImportState
/// </summary>
public enum ConstructionImportState
{
    /// <summary>
    ///     There are no changes to import
    /// </summary>
    Unchanged,

    /// <summary>
    ///     Some of the current states could not be restored
    /// </summary>
    Partially,

    /// <summary>
    ///     The states are completely equal
    /// </summary>
    Changed,

    /// <summary>
    ///     Missing entries in database - import failed
    /// </summary>
    Failed
}
