/*
 * Picks the concrete connector service for the requested API version and passes the path, form
 * handle and rethrow flag through unchanged.
 */
using System;
using System.ComponentModel;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Server.Api.V2;
using Telmelia.BIM.Revit.LogiDll.Server.Api.V3;

namespace Telmelia.BIM.Revit.LogiDll.Server;

public sealed class ConnectorServiceFactory
{
    public ConnectorService CreateFromApiVersion(string apiPath, IntPtr targetFormHandle, ApiVersion apiVersion,
        bool rethrowServiceResponseErrors)
    {
        // An integer cast to ApiVersion that matches no member fails here with
        // InvalidEnumArgumentException. A defined member with no case below reaches the default
        // branch and throws ArgumentOutOfRangeException instead.
        if (!Enum.IsDefined(typeof(ApiVersion), apiVersion))
        {
            throw new InvalidEnumArgumentException(nameof(apiVersion), (int)apiVersion, typeof(ApiVersion));
        }

        switch (apiVersion)
        {
            case ApiVersion.Version2:
                return new ConnectorServiceV2(apiPath, targetFormHandle, rethrowServiceResponseErrors);
            case ApiVersion.Version3:
                return new ConnectorServiceV3(apiPath, targetFormHandle, rethrowServiceResponseErrors);
            default:
                throw new ArgumentOutOfRangeException(nameof(apiVersion), apiVersion, null);
        }
    }
}
