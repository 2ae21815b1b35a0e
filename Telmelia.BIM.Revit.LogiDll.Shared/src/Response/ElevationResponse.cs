using System.Runtime.Serialization;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    /// <summary>
    /// Returned by the elevation interface functions.
    /// </summary>
    [DataContract]
    public sealed class ElevationResponse : BaseResponse
    {
        /// <summary>
        /// Expected to be non-null if no error occured.
        /// </summary>
        [DataMember]
        public ElevationData[] ElevationData { get; set; }
    }
}
