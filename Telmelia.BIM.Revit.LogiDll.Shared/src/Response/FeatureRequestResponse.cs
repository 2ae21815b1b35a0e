using System.Runtime.Serialization;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    /// <summary>
    /// Returned by the feature request interface functions.
    /// </summary>
    [DataContract]
    public sealed class FeatureRequestResponse : BaseResponse
    {
        /// <summary>
        /// Expected to non-null if no error occured.
        /// </summary>
        [DataMember]
        public string FeatureName { get; set; }
    
        /// <summary>
        /// Rest of the fields are expected to be non-null
        /// if no error occured.
        /// </summary>
        [DataMember]
        public FeatureSupport FeatureSupport { get; set; }
    }
}
