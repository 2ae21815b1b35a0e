namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LatestVersionResponse", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.UpdateService.MC")]
    public partial class LatestVersionResponse : SuccessResponse
    {
        
        private System.Version AvailableVersionField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Version AvailableVersion
        {
            get
            {
                return this.AvailableVersionField;
            }
            set
            {
                this.AvailableVersionField = value;
            }
        }
    }
}
