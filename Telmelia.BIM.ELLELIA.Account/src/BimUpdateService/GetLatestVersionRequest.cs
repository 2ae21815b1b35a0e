namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetLatestVersionRequest", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.UpdateService.MC")]
    public partial class GetLatestVersionRequest : BaseRequest
    {
    }
}
