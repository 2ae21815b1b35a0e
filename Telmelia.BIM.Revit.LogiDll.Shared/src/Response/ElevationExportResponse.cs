using System.Runtime.Serialization;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    /// <summary>
    /// Returned by the export interface functions.
    /// </summary>
    [DataContract]
    public sealed class ElevationExportResponse : BaseResponse
    {
        /// <summary>
        /// Needs to not-null if success.
        /// </summary>
        [DataMember]
        public string[] Filenames { get; set; }

        /// <summary>
        /// Needs to be non-null if non-empty and no error was thrown.
        /// </summary>
        [DataMember]
        public ElevationExportFailureData[] ElevationExportFailures { get; set; }
    }
}
