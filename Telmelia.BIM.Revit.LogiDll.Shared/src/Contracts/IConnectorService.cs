using System.ServiceModel;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Contracts
{
    /// <summary>
    /// The whole connector service contract: the server exposes it on its endpoint and the client's
    /// proxy talks to it. It only joins the three function groups and adds no operation itself.
    /// </summary>
    [ServiceContract]
    public interface IConnectorService : IConnectorServiceBaseFunctions, IConnectorServiceApiFunctions, IConnectorServiceObsoleteApiFunctions
    {
    }
}
