namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetPasswordExpirationDateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetPasswordExpirationDateType GetPasswordExpirationDate;
        
        public GetPasswordExpirationDateRequest() {
        }
        
        public GetPasswordExpirationDateRequest(MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetPasswordExpirationDateType GetPasswordExpirationDate) {
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.GetPasswordExpirationDate = GetPasswordExpirationDate;
        }
    }
}
