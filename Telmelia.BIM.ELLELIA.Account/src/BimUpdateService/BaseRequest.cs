namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BaseRequest", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.UpdateService.MC")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GetLatestVersionRequest))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CleanUpRequest))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UserStatusRequest))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LoginUserRequest))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ClientIdRequest))]
    public partial class BaseRequest
    {
        
        private ClientApplicationInfoContract ApplicationInfoField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ClientApplicationInfoContract ApplicationInfo
        {
            get
            {
                return this.ApplicationInfoField;
            }
            set
            {
                this.ApplicationInfoField = value;
            }
        }
    }
}
