namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SuccessResponse", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.UpdateService.MC")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LatestVersionResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CleanUpResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UserStatusResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LoginUserResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ClientIdResponse))]
    public partial class SuccessResponse : BaseResponse
    {
        
        private bool SuccessField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Success
        {
            get
            {
                return this.SuccessField;
            }
            set
            {
                this.SuccessField = value;
            }
        }
    }
}
