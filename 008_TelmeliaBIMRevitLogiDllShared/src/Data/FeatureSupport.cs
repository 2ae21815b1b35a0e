using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Data
{
    /// <summary>
    /// Unknown is the default value, so an unset or failed feature query reads as Unknown rather
    /// than Unsupported.
    /// </summary>
    [DataContract]
    public enum FeatureSupport
    {
        /// <summary>
        /// Unknown support or an error occured.
        /// </summary>
        [EnumMember]
        Unknown,

        /// <summary>
        /// The feature is supported by the Revit-API.
        /// </summary>
        [EnumMember]
        Supported,

        /// <summary>
        /// The feature is not supported by the Revit-API.
        /// </summary>
        [EnumMember]
        Unsupported
    }
}
