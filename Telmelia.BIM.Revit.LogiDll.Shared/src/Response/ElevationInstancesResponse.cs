using System;
using System.Runtime.Serialization;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    /// <summary>
    /// Returned by the change-elevation-instances interface functions.
    /// </summary>
    [DataContract]
    public sealed class ElevationInstancesResponse : BaseResponse
    {
        /// <summary>
        /// Expected to be non-null if no error occured.
        /// </summary>
        [DataMember]
        public ElevationData ElevationData { get; set; }

        /// <summary>
        /// Expected to be non-null if no error occured.
        /// </summary>
        [DataMember]
        public Guid[] AddedInstances { get; set; }

        /// <summary>
        /// Expected to be non-null if no error occured.
        /// </summary>
        [DataMember]
        public Guid[] DeletedInstances { get; set; }
    }
}
