using System;
using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Data
{
    /// <summary>
    /// One entry per elevation that failed during ExportL2B, returned next to the file names that
    /// succeeded.
    /// </summary>
    [DataContract]
    public sealed class ElevationExportFailureData
    {
        /// <summary>
        /// Identifies an elevation.
        /// </summary>
        [DataMember]
        public Guid ElevationGuid { get; set; }

        /// <summary>
        /// Error message from the plugin.
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
