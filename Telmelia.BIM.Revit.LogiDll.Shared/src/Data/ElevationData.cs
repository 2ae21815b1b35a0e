using System;
using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Data
{
    /// <summary>
    /// A collection of data that describes an elevation.
    /// </summary>
    [DataContract]
    public sealed class ElevationData
    {
        /// <summary>
        /// Identifies a project. If a created element doesn't reference
        /// a project, the created element doesn't belong to a project.
        /// Can be changed.
        /// Empty (if no project) or this must reference an existing project.
        /// </summary>
        [DataMember]
        public ProjectData ProjectData { get; set; }

        /// <summary>
        /// Identifies the elevation. This cannot be changed.
        /// Non-changeable.
        /// </summary>
        [DataMember]
        public Guid ElevationGuid { get; set; }

        /// <summary>
        /// Identifies the current version of the elevation.
        /// Changes each time the elevation is changed in a way that
        /// it can control the appearance of the element in the model. 
        /// Changes each time when new elevation instance is added
        /// or the amount of elevation instances is set to another value.
        /// The new value is chosen randomly by the API.
        /// </summary>
        [DataMember]
        public Guid VersionGuid { get; set; }

        /// <summary>
        /// The elevation number.
        /// Can be changed.
        /// Must follow certain rules.
        /// </summary>
        [DataMember]
        public string Number { get; set; }

        /// <summary>
        /// The elevation system.
        /// Can be changed.
        /// Must follow certain rules.
        /// </summary>
        [DataMember]
        public string System { get; set; }

        /// <summary>
        /// Dimensions are plain doubles with no unit stated in the contract, so both sides must
        /// agree on the unit.
        /// </summary>
        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public double Width { get; set; }

        /// <summary>
        /// Thermal transmittance value of the elevation, passed through as a double.
        /// </summary>
        [DataMember]
        public double UValue { get; set; }

        [DataMember]
        public string AutomaticDescription { get; set; }

        [DataMember]
        public string ModelDescription { get; set; }

        [DataMember]
        public string ShortDescription { get; set; }

        /// <summary>
        /// Set through SetElevationAlternative.
        /// </summary>
        [DataMember]
        public bool IsAlternative { get; set; }

        [DataMember]
        public bool IsFinished { get; set; }

        [DataMember]
        public bool IsLocked { get; set; }

        /// <summary>
        /// Deleted elevations can still be returned, and RestoreElevation is the path back from
        /// this state.
        /// </summary>
        [DataMember]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// May carry any ImageType, including Unknown, so readers check the type before decoding
        /// the bytes.
        /// </summary>
        [DataMember]
        public ImageData PreviewImage { get; set; }

        /// <summary>
        /// Changed through ChangeElevationInstances or CloneElevation, each of which also changes
        /// VersionGuid.
        /// </summary>
        [DataMember]
        public ElevationInstanceData[] ElevationInstanceData { get; set; }

        /// <summary>
        /// Expected to be read.
        /// </summary>
        [DataMember]
        public bool ElevationInstanceAddable { get; set; }
    }
}
