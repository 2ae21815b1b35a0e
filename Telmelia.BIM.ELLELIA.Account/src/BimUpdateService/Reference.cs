namespace Telmelia.BIM.ELLELIA.Account.BimUpdateService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoginUserResponse", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.UpdateService.MC")]
    public class LoginUserResponse : SuccessResponse {

        public LoginUserResponse() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientIdResponse", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.UpdateService.MC")]
    public class ClientIdResponse : SuccessResponse {

        private ClientIdContract ClientIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ClientIdContract ClientId {
            get {
                return this.ClientIdField;
            }
            set {
                this.ClientIdField = value;
            }
        }

        public ClientIdResponse() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientIdContract", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.DC")]
    public class ClientIdContract {

        private string ClientIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClientId {
            get {
                return this.ClientIdField;
            }
            set {
                this.ClientIdField = value;
            }
        }

        public ClientIdContract() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BaseFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.DatabaseConnectionFault))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ValidationFault))]
    public class BaseFault {

        private string ErrorMessageField;

        private string StackTraceField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorMessage {
            get {
                return this.ErrorMessageField;
            }
            set {
                this.ErrorMessageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StackTrace {
            get {
                return this.StackTraceField;
            }
            set {
                this.StackTraceField = value;
            }
        }

        public BaseFault() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatabaseConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
    public class DatabaseConnectionFault : BaseFault {

        public DatabaseConnectionFault() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidationFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
    public class ValidationFault : BaseFault {

        public ValidationFault() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadUpdateRequest", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class DownloadUpdateRequest {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public Telmelia.BIM.ELLELIA.Account.BimUpdateService.ClientApplicationInfoContract ApplicationInfo;

        public DownloadUpdateRequest() {
        }

        public DownloadUpdateRequest(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ClientApplicationInfoContract ApplicationInfo) {
            this.ApplicationInfo = ApplicationInfo;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadUpdateResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class DownloadUpdateResponse {

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string FileName;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long FileSize;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string ProcessStartInfoArguments;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string ProcessStartInfoFileName;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public Telmelia.BIM.ELLELIA.Account.BimUpdateService.MessageContract ResponseMessage;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string UpdateDirectoryName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream Stream;

        public DownloadUpdateResponse() {
        }

        public DownloadUpdateResponse(string FileName, long FileSize, string ProcessStartInfoArguments, string ProcessStartInfoFileName, Telmelia.BIM.ELLELIA.Account.BimUpdateService.MessageContract ResponseMessage, string UpdateDirectoryName, System.IO.Stream Stream) {
            this.FileName = FileName;
            this.FileSize = FileSize;
            this.ProcessStartInfoArguments = ProcessStartInfoArguments;
            this.ProcessStartInfoFileName = ProcessStartInfoFileName;
            this.ResponseMessage = ResponseMessage;
            this.UpdateDirectoryName = UpdateDirectoryName;
            this.Stream = Stream;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Telmelia.BIM.ELLELIA.Account.BimUpdateService.IBimUpdateService")]
    public interface IBimUpdateService {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimUpdateService/GetClientIdByDomainId", ReplyAction="http://tempuri.org/IBimUpdateService/GetClientIdByDomainIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ValidationFault), Action="http://tempuri.org/IBimUpdateService/GetClientIdByDomainIdValidationFaultFault", Name="ValidationFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
        System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.ClientIdResponse> GetClientIdByDomainIdAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ClientIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimUpdateService/GetLatestVersion", ReplyAction="http://tempuri.org/IBimUpdateService/GetLatestVersionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ValidationFault), Action="http://tempuri.org/IBimUpdateService/GetLatestVersionValidationFaultFault", Name="ValidationFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.DatabaseConnectionFault), Action="http://tempuri.org/IBimUpdateService/GetLatestVersionDatabaseConnectionFaultFault", Name="DatabaseConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
        System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.LatestVersionResponse> GetLatestVersionAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.GetLatestVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimUpdateService/DownloadUpdate", ReplyAction="http://tempuri.org/IBimUpdateService/DownloadUpdateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ValidationFault), Action="http://tempuri.org/IBimUpdateService/DownloadUpdateValidationFaultFault", Name="ValidationFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.DatabaseConnectionFault), Action="http://tempuri.org/IBimUpdateService/DownloadUpdateDatabaseConnectionFaultFault", Name="DatabaseConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
        System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.DownloadUpdateResponse> DownloadUpdateAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.DownloadUpdateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimUpdateService/CleanUp", ReplyAction="http://tempuri.org/IBimUpdateService/CleanUpResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ValidationFault), Action="http://tempuri.org/IBimUpdateService/CleanUpValidationFaultFault", Name="ValidationFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
        System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.CleanUpResponse> CleanUpAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.CleanUpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimUpdateService/GetUserStatus", ReplyAction="http://tempuri.org/IBimUpdateService/GetUserStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ValidationFault), Action="http://tempuri.org/IBimUpdateService/GetUserStatusValidationFaultFault", Name="ValidationFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
        System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.UserStatusResponse> GetUserStatusAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.UserStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimUpdateService/LoginUser", ReplyAction="http://tempuri.org/IBimUpdateService/LoginUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ValidationFault), Action="http://tempuri.org/IBimUpdateService/LoginUserValidationFaultFault", Name="ValidationFault", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.FC.Faults")]
        System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.LoginUserResponse> LoginUserAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.LoginUserRequest request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MessageDisplayModeContract", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.DC")]
    public enum MessageDisplayModeContract {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Internal = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContextEmbedded = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ViewEmbedded = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modal = 4,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MessageTypeContract", Namespace="http://schemas.datacontract.org/2004/07/Telmelia.BIM.LM.DC")]
    public enum MessageTypeContract {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Information = 3,
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    public class BimUpdateServiceClient : System.ServiceModel.ClientBase<Telmelia.BIM.ELLELIA.Account.BimUpdateService.IBimUpdateService>, Telmelia.BIM.ELLELIA.Account.BimUpdateService.IBimUpdateService {
        
        public BimUpdateServiceClient() : 
                base(BimUpdateServiceClient.GetDefaultBinding(), BimUpdateServiceClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.BasicHttpBinding_IBimUpdateService.ToString();
        }
        
        public BimUpdateServiceClient(EndpointConfiguration endpointConfiguration) : 
                base(BimUpdateServiceClient.GetBindingForEndpoint(endpointConfiguration), BimUpdateServiceClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public BimUpdateServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(BimUpdateServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public BimUpdateServiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(BimUpdateServiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public BimUpdateServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.ClientIdResponse> GetClientIdByDomainIdAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ClientIdRequest request) {
            return base.Channel.GetClientIdByDomainIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.LatestVersionResponse> GetLatestVersionAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.GetLatestVersionRequest request) {
            return base.Channel.GetLatestVersionAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.DownloadUpdateResponse> Telmelia.BIM.ELLELIA.Account.BimUpdateService.IBimUpdateService.DownloadUpdateAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.DownloadUpdateRequest request) {
            return base.Channel.DownloadUpdateAsync(request);
        }
        
        public System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.DownloadUpdateResponse> DownloadUpdateAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.ClientApplicationInfoContract ApplicationInfo) {
            Telmelia.BIM.ELLELIA.Account.BimUpdateService.DownloadUpdateRequest inValue = new Telmelia.BIM.ELLELIA.Account.BimUpdateService.DownloadUpdateRequest();
            inValue.ApplicationInfo = ApplicationInfo;
            return ((Telmelia.BIM.ELLELIA.Account.BimUpdateService.IBimUpdateService)(this)).DownloadUpdateAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.CleanUpResponse> CleanUpAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.CleanUpRequest request) {
            return base.Channel.CleanUpAsync(request);
        }
        
        public System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.UserStatusResponse> GetUserStatusAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.UserStatusRequest request) {
            return base.Channel.GetUserStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<Telmelia.BIM.ELLELIA.Account.BimUpdateService.LoginUserResponse> LoginUserAsync(Telmelia.BIM.ELLELIA.Account.BimUpdateService.LoginUserRequest request) {
            return base.Channel.LoginUserAsync(request);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IBimUpdateService)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.TransportWithMessageCredential;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IBimUpdateService)) {
                return new System.ServiceModel.EndpointAddress("https://localhost/BimUpdateService.svc");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return BimUpdateServiceClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_IBimUpdateService);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return BimUpdateServiceClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_IBimUpdateService);
        }
        
        public enum EndpointConfiguration {
            
            BasicHttpBinding_IBimUpdateService,
        }
    }
}
