/*
 * WCF service contract with two operations: one imports elevation file content for a numeric id,
 * the other selects an elevation; both return ElevationResponse.
 */
using System.ServiceModel;
using Telmelia.BIM.Revit.LogiDll.Shared.Response;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Contracts
{
    /// <summary>
    /// Contains the obsoleted functions.
    /// </summary>
    [ServiceContract]
    public interface IConnectorServiceObsoleteApiFunctions
    {
        [OperationContract]
        ElevationResponse ImportElevationXml(long revitId, byte[] fileContent);

        [OperationContract]
        ElevationResponse SelectElevation();
    }
}
