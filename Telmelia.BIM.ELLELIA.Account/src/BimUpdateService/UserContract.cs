namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserContract", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.DC")]
    public partial class UserContract
    {
        
        private int DomainIdField;
        
        private string EmailField;
        
        private string FirstNameField;
        
        private string GroupNameField;
        
        private System.Guid IdentityIdField;
        
        private bool IsActivatedField;
        
        private System.Nullable<System.DateTime> LastLoginDateUtcField;
        
        private string LastNameField;
        
        private int LoginCountField;
        
        private string RelationTypeNameField;
        
        private System.Guid SubjectIdField;
        
        private string UsernameField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DomainId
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
        public string Email
        {
            get
            {
                return this.EmailField;
            }
            set
            {
                this.EmailField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName
        {
            get
            {
                return this.FirstNameField;
            }
            set
            {
                this.FirstNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GroupName
        {
            get
            {
                return this.GroupNameField;
            }
            set
            {
                this.GroupNameField = value;
            }
        }
        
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
        public bool IsActivated
        {
            get
            {
                return this.IsActivatedField;
            }
            set
            {
                this.IsActivatedField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> LastLoginDateUtc
        {
            get
            {
                return this.LastLoginDateUtcField;
            }
            set
            {
                this.LastLoginDateUtcField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return this.LastNameField;
            }
            set
            {
                this.LastNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LoginCount
        {
            get
            {
                return this.LoginCountField;
            }
            set
            {
                this.LoginCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelationTypeName
        {
            get
            {
                return this.RelationTypeNameField;
            }
            set
            {
                this.RelationTypeNameField = value;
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Username
        {
            get
            {
                return this.UsernameField;
            }
            set
            {
                this.UsernameField = value;
            }
        }
    }
}
