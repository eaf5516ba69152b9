namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class FindPeopleRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public FindPeopleType FindPeople;
        
        public FindPeopleRequest() {
        }
        
        public FindPeopleRequest(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, FindPeopleType FindPeople) {
            this.RequestServerVersion = RequestServerVersion;
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.FindPeople = FindPeople;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetPersonaRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetPersonaType GetPersona;
        
        public GetPersonaRequest() {
        }
        
        public GetPersonaRequest(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, GetPersonaType GetPersona) {
            this.RequestServerVersion = RequestServerVersion;
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.GetPersona = GetPersona;
        }
    }
}
