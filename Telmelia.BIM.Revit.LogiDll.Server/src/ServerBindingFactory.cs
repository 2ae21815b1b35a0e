/*
 * Supplies the server-side WCF bindings for the named-pipe and TCP transports by overriding the
 * two creation hooks of ServiceBindingFactory. Both bindings raise the message size limits to
 * Int32.MaxValue, set timeouts far beyond any real call, and require transport-level encryption
 * and signing.
 */
using System;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Telmelia.BIM.Revit.LogiDll.Shared;

namespace Telmelia.BIM.Revit.LogiDll.Server
{
    public sealed class ServerBindingFactory : ServiceBindingFactory
    {
        protected override Binding CreateNetPipeBinding()
        {
            // With TimeSpan.MaxValue timeouts, the binding never cuts off an idle or long-running
            // call, so the connection lasts until one side closes it.
            return new NetNamedPipeBinding()
            {
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferPoolSize = Int32.MaxValue,
                OpenTimeout = TimeSpan.MaxValue,
                CloseTimeout = TimeSpan.MaxValue,
                SendTimeout = TimeSpan.MaxValue,
                ReceiveTimeout = TimeSpan.MaxValue,
                Security = new NetNamedPipeSecurity
                {
                    Mode = NetNamedPipeSecurityMode.Transport,
                    Transport = new NamedPipeTransportSecurity
                    {
                        ProtectionLevel = ProtectionLevel.EncryptAndSign
                    }
                }
            };
        }

        /// <summary>
        /// Unlike the pipe binding, TCP authenticates callers with their Windows credentials. Its
        /// send and receive timeouts are capped at Int32.MaxValue milliseconds, which is about 24.8
        /// days.
        /// </summary>
        protected override Binding CreateNetTcpBinding()
        {
            return new NetTcpBinding()
            {
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferPoolSize = Int32.MaxValue,
                OpenTimeout = TimeSpan.MaxValue,
                CloseTimeout = TimeSpan.MaxValue,
                // Mono hands these to the socket in whole milliseconds (Int32): the longest it takes.
                SendTimeout = TimeSpan.FromMilliseconds(int.MaxValue),
                ReceiveTimeout = TimeSpan.FromMilliseconds(int.MaxValue),
                Security = new NetTcpSecurity
                {
                    Mode = SecurityMode.Transport,
                    Transport = new TcpTransportSecurity()
                    {
                        ProtectionLevel = ProtectionLevel.EncryptAndSign,
                        ClientCredentialType = TcpClientCredentialType.Windows
                    }
                }
            };
        }
    }
}
