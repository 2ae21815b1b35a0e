using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Response
{
    /// <summary>
    /// Base response class.
    /// </summary>
    [DataContract]
    public abstract class BaseResponse
    {
    }
}
