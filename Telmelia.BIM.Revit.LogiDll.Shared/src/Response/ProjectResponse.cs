/*
 * Reply of the create, select and get project operations, carrying one project's data and the
 * inherited Messages.
 */
using System.Runtime.Serialization;
using Telmelia.BIM.Revit.LogiDll.Shared.Data;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    [DataContract]
    public sealed class ProjectResponse : BaseResponse
    {
        [DataMember]
        public ProjectData ProjectData { get; set; }
    }
}
