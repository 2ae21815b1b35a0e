namespace Telmelia.BIM.Revit.LogiDll.Shared
{
    /// <summary>
    /// Protocol used by service.
    /// </summary>
    public enum ServiceType
    {
        //
        // Summary:
        //     Windows named pipes for both intraprocess and interprocess communications. Using
        //     this protocol, the client can be on a remote machine or on the local machine.
        //     For local communication, this protocol overcomes the performance restrictions
        //     of TCP communication. You can use it to communicate with a Windows Communication
        //     Foundation (WCF) program on the same machine or on a different machine, which
        //     provides inter-process communication.
        NetPipe,
        //
        // Summary:
        //     TCP for interprocess communication over a network across machine boundaries.
        //     You can use it to communicate with a Windows Communication Foundation (WCF) program
        //     on a different machine.
        NetTcp,
        //
        // Summary:
        //     NetTcp under the names the plug-in uses.
        Tcp = NetTcp,
        TCP = NetTcp,
        //
        // Summary:
        //     NetPipe under the name the plug-in uses.
        Native = NetPipe,
    }
}
