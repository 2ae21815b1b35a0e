/*
 * Exception thrown when an Api operation runs before the Api is connected; it always carries the
 * fixed message below.
 */
using System;

namespace Telmelia.BIM.Revit.LogiDll.Server.Api
{
    [Serializable]
    public sealed class ApiNotConnectedException : InvalidOperationException
    {
        public const string ApiNotConnectedMessage = "Cannot execute Api operation. Api has not been connected yet.";

        public ApiNotConnectedException()
            : base(ApiNotConnectedMessage)
        {
        }
    }
}
