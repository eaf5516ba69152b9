namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class FindConversationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public FindConversationType FindConversation;
        
        public FindConversationRequest() {
        }
        
        public FindConversationRequest(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, FindConversationType FindConversation) {
            this.RequestServerVersion = RequestServerVersion;
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.FindConversation = FindConversation;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class ApplyConversationActionRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ApplyConversationActionType ApplyConversationAction;
        
        public ApplyConversationActionRequest() {
        }
        
        public ApplyConversationActionRequest(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, ApplyConversationActionType ApplyConversationAction) {
            this.RequestServerVersion = RequestServerVersion;
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.ApplyConversationAction = ApplyConversationAction;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetConversationItemsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetConversationItemsType GetConversationItems;
        
        public GetConversationItemsRequest() {
        }
        
        public GetConversationItemsRequest(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, GetConversationItemsType GetConversationItems) {
            this.RequestServerVersion = RequestServerVersion;
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.GetConversationItems = GetConversationItems;
        }
    }
}
