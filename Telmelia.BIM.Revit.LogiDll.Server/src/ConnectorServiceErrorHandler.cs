/*
 * Plugs into WCF dispatch to log each unhandled service exception and to turn any exception that
 * is not already a FaultException into a fault carrying only its message text. HandleError returns
 * true, which tells WCF the error has been handled, so the session and instance context are kept
 * rather than aborted.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.LogiDll.Server;

public sealed class ConnectorServiceErrorHandler : IErrorHandler
{
    public bool HandleError(Exception error)
    {
        if (error == null)
        {
            throw new ArgumentNullException(nameof(error));
        }

        LoggerSingleton.Instance.AddException(error);

        return true;
    }

    public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
    {
        if (error == null)
        {
            throw new ArgumentNullException(nameof(error));
        }

        if (error is FaultException)
        {
            return;
        }

        if (version == null)
        {
            throw new ArgumentNullException(nameof(version));
        }

        MessageFault messageFault = new FaultException(error.Message).CreateMessageFault();

        fault = Message.CreateMessage(version, messageFault, null);
    }
}
