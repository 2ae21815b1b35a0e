namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BaseResponse", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.UpdateService.MC")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SuccessResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LatestVersionResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CleanUpResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UserStatusResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LoginUserResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ClientIdResponse))]
    public partial class BaseResponse
    {
        
        private MessageContract ResponseMessageField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MessageContract ResponseMessage
        {
            get
            {
                return this.ResponseMessageField;
            }
            set
            {
                this.ResponseMessageField = value;
            }
        }
    }
}
