using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    /// <summary>
    /// Returned by the disconnect interface functions.
    /// </summary>
    [DataContract]
    public sealed class DisconnectResponse : BaseResponse
    {
        /// <summary>
        /// True when DisconnectApi was called
        /// for the very first time after a succesful connect.
        /// </summary>
        [DataMember]
        public bool WasConnected { get; set; }
    }
}
