/*
 * Carries one notification from ConnectorService to its observers: which service instance raised
 * it, which contract member is being called, and whether the call is entering or leaving. The
 * service and the member name must both be non-null.
 */
using System;
using Telmelia.BIM.Revit.LogiDll.Shared;

namespace Telmelia.BIM.Revit.LogiDll.Server;

public sealed class ConnectorServiceArgument
{
    public ConnectorService ConnectorService { get; }
    public string MemberName { get; }
    public ConnectorServiceArgumentType ArgumentType { get; }

    public ConnectorServiceArgument(ConnectorService connectorService, string memberName,
        ConnectorServiceArgumentType argumentType)
    {
        ConnectorService = connectorService ?? throw new ArgumentNullException(nameof(connectorService));
        MemberName = memberName ?? throw new ArgumentNullException(nameof(memberName));
        ArgumentType = argumentType;
    }
}
