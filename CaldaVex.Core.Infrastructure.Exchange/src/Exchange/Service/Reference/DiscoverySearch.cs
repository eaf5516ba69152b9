namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetSearchableMailboxesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ManagementRoleType ManagementRole;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetSearchableMailboxesType GetSearchableMailboxes;
        
        public GetSearchableMailboxesRequest() {
        }
        
        public GetSearchableMailboxesRequest(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetSearchableMailboxesType GetSearchableMailboxes) {
            this.RequestServerVersion = RequestServerVersion;
            this.ManagementRole = ManagementRole;
            this.GetSearchableMailboxes = GetSearchableMailboxes;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SearchMailboxesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ManagementRoleType ManagementRole;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SearchMailboxesType SearchMailboxes;
        
        public SearchMailboxesRequest() {
        }
        
        public SearchMailboxesRequest(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, SearchMailboxesType SearchMailboxes) {
            this.RequestServerVersion = RequestServerVersion;
            this.ManagementRole = ManagementRole;
            this.SearchMailboxes = SearchMailboxes;
        }
    }
}
