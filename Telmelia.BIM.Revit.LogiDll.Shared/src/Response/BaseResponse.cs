using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    /// <summary>
    /// Base response class.
    /// </summary>
    [DataContract]
    public abstract class BaseResponse
    {
        /// <summary>
        /// Messages the API gave for the call (import or export notes), null when it gave none.
        /// </summary>
        [DataMember]
        public string[] Messages { get; set; }
    }
}
