namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetDiscoverySearchConfigurationRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDiscoverySearchConfigurationType GetDiscoverySearchConfiguration;
        
        public GetDiscoverySearchConfigurationRequest() {
        }
        
        public GetDiscoverySearchConfigurationRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDiscoverySearchConfigurationType GetDiscoverySearchConfiguration) {
            this.RequestServerVersion = RequestServerVersion;
            this.ManagementRole = ManagementRole;
            this.GetDiscoverySearchConfiguration = GetDiscoverySearchConfiguration;
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetHoldOnMailboxesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetHoldOnMailboxesType GetHoldOnMailboxes;
        
        public GetHoldOnMailboxesRequest() {
        }
        
        public GetHoldOnMailboxesRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetHoldOnMailboxesType GetHoldOnMailboxes) {
            this.RequestServerVersion = RequestServerVersion;
            this.ManagementRole = ManagementRole;
            this.GetHoldOnMailboxes = GetHoldOnMailboxes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SetHoldOnMailboxesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetHoldOnMailboxesType SetHoldOnMailboxes;
        
        public SetHoldOnMailboxesRequest() {
        }
        
        public SetHoldOnMailboxesRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetHoldOnMailboxesType SetHoldOnMailboxes) {
            this.RequestServerVersion = RequestServerVersion;
            this.ManagementRole = ManagementRole;
            this.SetHoldOnMailboxes = SetHoldOnMailboxes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetNonIndexableItemStatisticsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetNonIndexableItemStatisticsType GetNonIndexableItemStatistics;
        
        public GetNonIndexableItemStatisticsRequest() {
        }
        
        public GetNonIndexableItemStatisticsRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetNonIndexableItemStatisticsType GetNonIndexableItemStatistics) {
            this.RequestServerVersion = RequestServerVersion;
            this.ManagementRole = ManagementRole;
            this.GetNonIndexableItemStatistics = GetNonIndexableItemStatistics;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetNonIndexableItemDetailsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetNonIndexableItemDetailsType GetNonIndexableItemDetails;
        
        public GetNonIndexableItemDetailsRequest() {
        }
        
        public GetNonIndexableItemDetailsRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetNonIndexableItemDetailsType GetNonIndexableItemDetails) {
            this.RequestServerVersion = RequestServerVersion;
            this.ManagementRole = ManagementRole;
            this.GetNonIndexableItemDetails = GetNonIndexableItemDetails;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class MarkAllItemsAsReadRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MarkAllItemsAsReadType MarkAllItemsAsRead;
        
        public MarkAllItemsAsReadRequest() {
        }
        
        public MarkAllItemsAsReadRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MarkAllItemsAsReadType MarkAllItemsAsRead) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.MarkAllItemsAsRead = MarkAllItemsAsRead;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class MarkAsJunkRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MarkAsJunkType MarkAsJunk;
        
        public MarkAsJunkRequest() {
        }
        
        public MarkAsJunkRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MarkAsJunkType MarkAsJunk) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.MarkAsJunk = MarkAsJunk;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddNewImContactToGroupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddNewImContactToGroupType AddNewImContactToGroup;
        
        public AddNewImContactToGroupRequest() {
        }
        
        public AddNewImContactToGroupRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddNewImContactToGroupType AddNewImContactToGroup) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.AddNewImContactToGroup = AddNewImContactToGroup;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddNewTelUriContactToGroupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddNewTelUriContactToGroupType AddNewTelUriContactToGroup;
        
        public AddNewTelUriContactToGroupRequest() {
        }
        
        public AddNewTelUriContactToGroupRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddNewTelUriContactToGroupType AddNewTelUriContactToGroup) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.AddNewTelUriContactToGroup = AddNewTelUriContactToGroup;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddImContactToGroupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddImContactToGroupType AddImContactToGroup;
        
        public AddImContactToGroupRequest() {
        }
        
        public AddImContactToGroupRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddImContactToGroupType AddImContactToGroup) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.AddImContactToGroup = AddImContactToGroup;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RemoveImContactFromGroupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveImContactFromGroupType RemoveImContactFromGroup;
        
        public RemoveImContactFromGroupRequest() {
        }
        
        public RemoveImContactFromGroupRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveImContactFromGroupType RemoveImContactFromGroup) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.RemoveImContactFromGroup = RemoveImContactFromGroup;
        }
    }
}
