/*
 * Reply to Ping, carrying a process id next to the inherited Messages.
 */
using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    [DataContract]
    public sealed class PingResponse : BaseResponse
    {
        [DataMember]
        public int ProcessId { get; set; }
    }
}
