/*
 * Connects to a connector service with retries. Each attempt builds a fresh ConnectorClient and
 * pings it. On success the client goes to the caller; on failure it is aborted and disposed, and
 * the loop waits ConnectionTimeOut before trying again. With the defaults of 12 tries and 2
 * seconds, a service that never answers costs 11 waits, about 22 seconds plus the ping times,
 * before TryCreateServiceProxy returns false. Only connection-type failures count as not running;
 * any other exception from Ping leaves the loop.
 */
using System;
using System.ServiceModel;
using System.Threading;
using Telmelia.BIM.Revit.LogiDll.Shared;
using Telmelia.BIM.Revit.LogiDll.Shared.Contracts;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.LogiDll.Client;

public sealed class ConnectorClientFactory
{
    /// <summary>
    /// Pause between attempts, used only by Thread.Sleep; it is not a per-call timeout.
    /// </summary>
    private TimeSpan _connectionTimeOut = TimeSpan.FromSeconds(2.0);
    private int _maxConnectionTries = 12;

    public TimeSpan ConnectionTimeOut
    {
        get { return _connectionTimeOut; }
        set
        {
            // Values under 100 ms are rejected, so 50 ms throws while 100 ms is accepted.
            if (value.TotalMilliseconds < 100)
                throw new ArgumentOutOfRangeException(nameof(value), value, null);
            _connectionTimeOut = value;
        }
    }
    public int MaxConnectionTries
    {
        get { return _maxConnectionTries; }
        set
        {
            // At least one try is required, so the loop always makes one attempt.
            if (value < 1)
                throw new ArgumentOutOfRangeException(nameof(value), value, null);
            _maxConnectionTries = value;
        }
    }
    
    /// <summary>
    /// tries and maxTries are used only in the log message.
    /// </summary>
    private static bool IsServiceRunning(ConnectorClient channel, int tries, int maxTries)
    {
        try
        {
            channel.ServiceChannel.Ping();
            return true;
        }
        // Mono reports a refused connection as the plain SocketException, and a connection the starting service
        // drops as an IOException.
        catch (Exception exception) when (exception is EndpointNotFoundException || exception is System.Net.Sockets.SocketException
            || exception is System.IO.IOException)
        {
            LoggerSingleton.Instance.AddMessage($"Unable to ping service at '{channel.ServiceAddress.AddressWithEndpoint}'. Tried {tries} times out of {maxTries}.", LoggerPriority.Error);
            return false;
        }
    }
    
    public bool TryCreateServiceProxy(ServiceAddress serviceAddress, out ConnectorClient? connectorClient)
    {
        // The out value stays null on every path that returns false.
        connectorClient = null;
        if (serviceAddress == null)
            throw new ArgumentNullException(nameof(serviceAddress));

        for (var tries = 1; tries <= MaxConnectionTries; tries++)
        {
            // A new client is made each time because a failed one is aborted and cannot be reused.
            var channel = ConnectorClient.CreateConnectorClient(serviceAddress);
            if (IsServiceRunning(channel, tries, MaxConnectionTries))
            {
                connectorClient = channel;
                return true;
            }
            try
            {
                // Abort tears the channel down without the graceful close that a failed connection
                // could not complete.
                channel.Abort();
                ((IDisposable)channel).Dispose();
            }
            catch (System.Net.Sockets.SocketException)
            {
                // Mono never made the channel of a refused connection; both calls try to make it again.
            }
            // No sleep after the final attempt, so failure is reported at once.
            if (tries < MaxConnectionTries)
                Thread.Sleep(ConnectionTimeOut);
        }

        return false;
    }
}
