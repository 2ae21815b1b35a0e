using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    /// <summary>
    /// Returned by the connect interface functions.
    /// </summary>
    [DataContract]
    public sealed class ConnectResponse : BaseResponse
    {
        /// <summary>
        /// Reports the connection state, paired with DisconnectResponse.WasConnected on the other
        /// end of the session.
        /// </summary>
        [DataMember]
        public bool WasConnected { get; set; }
    }
}
