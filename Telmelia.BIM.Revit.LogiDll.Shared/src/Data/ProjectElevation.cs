/*
 * Serializable pair of Guids that names one elevation inside one project in the service
 * operations.
 */
using System;
using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Data
{
    [DataContract]
    public sealed class ProjectElevation
    {
        [DataMember]
        public Guid ProjectGuid { get; set; }

        [DataMember]
        public Guid ElevationGuid { get; set; }
    }

}
