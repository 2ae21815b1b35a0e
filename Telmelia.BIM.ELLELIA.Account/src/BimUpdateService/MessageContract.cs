namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MessageContract", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.DC")]
    public partial class MessageContract
    {
        
        private MessageDisplayModeContract DisplayModeField;
        
        private string MessageIdField;
        
        private string TranslatedContentField;
        
        private string TranslatedSubjectField;
        
        private MessageTypeContract TypeField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MessageDisplayModeContract DisplayMode
        {
            get
            {
                return this.DisplayModeField;
            }
            set
            {
                this.DisplayModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MessageId
        {
            get
            {
                return this.MessageIdField;
            }
            set
            {
                this.MessageIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TranslatedContent
        {
            get
            {
                return this.TranslatedContentField;
            }
            set
            {
                this.TranslatedContentField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TranslatedSubject
        {
            get
            {
                return this.TranslatedSubjectField;
            }
            set
            {
                this.TranslatedSubjectField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MessageTypeContract Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }
    }
}
