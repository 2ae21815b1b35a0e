/*
 * Builds the client-side WCF bindings for named pipes and TCP by overriding
 * ServiceBindingFactory's factory methods. Both raise the limits to their maximum: timeouts as far
 * as each transport allows, and message size and buffer pool to int.MaxValue. As a result, long
 * calls and large payloads such as file contents are not cut off. Both also require transport
 * security with encryption and signing.
 */
using System;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Telmelia.BIM.Revit.LogiDll.Shared;

namespace Telmelia.BIM.Revit.LogiDll.Client;

public sealed class ClientBindingFactory : ServiceBindingFactory
{
    protected override Binding CreateNetPipeBinding()
    {
        // TimeSpan.MaxValue means open, close, send and receive never time out on the pipe; the
        // message size caps a single message at about 2 GB.
        NetNamedPipeBinding binding = new NetNamedPipeBinding
        {
            OpenTimeout = TimeSpan.MaxValue,
            CloseTimeout = TimeSpan.MaxValue,
            SendTimeout = TimeSpan.MaxValue,
            ReceiveTimeout = TimeSpan.MaxValue,
            MaxReceivedMessageSize = int.MaxValue,
            MaxBufferPoolSize = int.MaxValue
        };

        // Transport-level security on the pipe, with every message encrypted and signed.
        binding.Security = new NetNamedPipeSecurity
        {
            Mode = NetNamedPipeSecurityMode.Transport,
            Transport = new NamedPipeTransportSecurity
            {
                ProtectionLevel = ProtectionLevel.EncryptAndSign
            }
        };

        return binding;
    }

    protected override Binding CreateNetTcpBinding()
    {
        NetTcpBinding binding = new NetTcpBinding
        {
            OpenTimeout = TimeSpan.MaxValue,
            CloseTimeout = TimeSpan.MaxValue,
            // Mono hands these to the socket in whole milliseconds (Int32): the longest it takes.
            SendTimeout = TimeSpan.FromMilliseconds(int.MaxValue),
            ReceiveTimeout = TimeSpan.FromMilliseconds(int.MaxValue),
            MaxReceivedMessageSize = int.MaxValue,
            MaxBufferPoolSize = int.MaxValue
        };

        // The client authenticates with the Windows identity of its process; the service binding
        // must use the same security settings or the connection is refused.
        binding.Security = new NetTcpSecurity
        {
            Mode = SecurityMode.Transport,
            Transport = new TcpTransportSecurity
            {
                ClientCredentialType = TcpClientCredentialType.Windows,
                ProtectionLevel = ProtectionLevel.EncryptAndSign
            }
        };

        return binding;
    }
}
