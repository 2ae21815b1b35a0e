// Stand-in for the LogiKal program (not the real LogiKal): the project and elevation data it keeps.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LogiKal.StandIn.Model
{
    [DataContract(Namespace = "")]
    internal sealed class StoreRecord
    {
        [DataMember] public List<ProjectRecord> Projects { get; set; } = new List<ProjectRecord>();
        [DataMember] public Guid CurrentProjectGuid { get; set; }
    }

    [DataContract(Namespace = "")]
    internal sealed class ProjectRecord
    {
        [DataMember] public Guid Guid { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string PersonInCharge { get; set; }
        [DataMember] public string QuotationNumber { get; set; }
        [DataMember] public string JobNumber { get; set; }
        /// <summary>Unique id of the Revit document the project was created for (obsolete XML import).</summary>
        [DataMember] public string RevitDocumentId { get; set; }
        [DataMember] public Guid CurrentElevationGuid { get; set; }
        [DataMember] public List<PhaseRecord> Phases { get; set; } = new List<PhaseRecord>();
    }

    [DataContract(Namespace = "")]
    internal sealed class PhaseRecord
    {
        [DataMember] public Guid Guid { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public List<ElevationRecord> Elevations { get; set; } = new List<ElevationRecord>();
    }

    [DataContract(Namespace = "")]
    internal sealed class ElevationRecord
    {
        [DataMember] public Guid Guid { get; set; }
        [DataMember] public Guid VersionGuid { get; set; }
        [DataMember] public string Number { get; set; }
        [DataMember] public int ElementType { get; set; }
        [DataMember] public Guid ElementPriceListSourceGuid { get; set; }
        [DataMember] public string System { get; set; }
        [DataMember] public double Width { get; set; }
        [DataMember] public double Height { get; set; }
        [DataMember] public double UValue { get; set; }
        [DataMember] public string AutomaticDescription { get; set; }
        [DataMember] public string ModelDescription { get; set; }
        [DataMember] public string ShortDescription { get; set; }
        [DataMember] public bool IsAlternative { get; set; }
        [DataMember] public bool IsFinished { get; set; }
        [DataMember] public bool IsLocked { get; set; }
        [DataMember] public bool IsDeleted { get; set; }
        [DataMember] public string RevitId { get; set; }
        [DataMember] public List<InstanceRecord> Instances { get; set; } = new List<InstanceRecord>();
    }

    [DataContract(Namespace = "")]
    internal sealed class InstanceRecord
    {
        [DataMember] public Guid Guid { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string LocationInObject { get; set; }
        [DataMember] public string AssignedFabricationLot { get; set; }
    }
}
