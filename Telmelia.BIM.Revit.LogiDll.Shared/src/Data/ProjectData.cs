/*
 * Serializable WCF data contract that describes a project by its Guid, its name and its person in
 * charge.
 */
using System;
using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Data
{
    [DataContract]
    public sealed class ProjectData
    {
        [DataMember]
        public Guid ProjectGuid { get; set; }

        [DataMember]
        public string ProjectName { get; set; }

        [DataMember]
        public string PersonInCharge { get; set; }
    }
}
