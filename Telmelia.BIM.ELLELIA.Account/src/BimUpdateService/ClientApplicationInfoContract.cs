namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientApplicationInfoContract", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.DC")]
    public partial class ClientApplicationInfoContract
    {
        
        private string DomainIdField;
        
        private System.Version ProgramVersionField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DomainId
        {
            get
            {
                return this.DomainIdField;
            }
            set
            {
                this.DomainIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Version ProgramVersion
        {
            get
            {
                return this.ProgramVersionField;
            }
            set
            {
                this.ProgramVersionField = value;
            }
        }
    }
}
