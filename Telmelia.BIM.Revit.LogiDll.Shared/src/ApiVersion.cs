namespace Telmelia.BIM.Revit.LogiDll.Shared
{
    /// <summary>
    /// The numeric values are set explicitly so that each version keeps its number if members are
    /// reordered or inserted.
    /// </summary>
    public enum ApiVersion
    {
        //
        // Summary:
        //     API version 1.
        V1 = 1,
        //
        // Summary:
        //     API version 2.
        V2 = 2,
        //
        // Summary:
        //     API version 3.
        V3 = 3,
        //
        // Summary:
        //     API version 2 under the name other parts use.
        Version2 = V2,
        //
        // Summary:
        //     API version 3 under the name other parts use.
        Version3 = V3,
    }
}
