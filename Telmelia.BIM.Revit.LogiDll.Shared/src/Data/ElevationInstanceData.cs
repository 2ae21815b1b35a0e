using System;
using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Data
{
    /// <summary>
    /// One instance (piece) of an elevation, sent with <see cref="ElevationData"/>.
    /// </summary>
    [DataContract]
    public sealed class ElevationInstanceData
    {
        [DataMember]
        public Guid InstanceGuid { get; set; }

        /// <summary>
        /// Position of the instance in the elevation's instance list (zero based).
        /// </summary>
        [DataMember]
        public int InstanceIndex { get; set; }

        /// <summary>
        /// Number of instances the elevation has in total.
        /// </summary>
        [DataMember]
        public int InstanceCount { get; set; }

        [DataMember]
        public string InstanceDescription { get; set; }

        [DataMember]
        public bool InstanceDeletable { get; set; }

        [DataMember]
        public string LocationInObject { get; set; }

        [DataMember]
        public string AssignedFabricationLot { get; set; }
    }
}
