namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserStatusRequest", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.UpdateService.MC")]
    public partial class UserStatusRequest : BaseRequest
    {
        
        private System.Guid IdentityIdField;
        
        private System.Guid SubjectIdField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdentityId
        {
            get
            {
                return this.IdentityIdField;
            }
            set
            {
                this.IdentityIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid SubjectId
        {
            get
            {
                return this.SubjectIdField;
            }
            set
            {
                this.SubjectIdField = value;
            }
        }
    }
}
