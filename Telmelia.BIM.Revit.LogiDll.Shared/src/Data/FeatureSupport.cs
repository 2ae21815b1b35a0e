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
        Unsupported,

        /// <summary>
        /// The feature name is not known to the service at all.
        /// </summary>
        [EnumMember]
        NotSupported,

        /// <summary>
        /// The feature needs a newer plug-in.
        /// </summary>
        [EnumMember]
        PluginOutdated,

        /// <summary>
        /// The names the plug-in's commands use for the values above.
        /// </summary>
        Available = Supported,
        Default = Supported,
        NotAvailable = Unsupported,
        UpdateRequired = PluginOutdated
    }
}
