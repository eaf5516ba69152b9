namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AddImGroupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddImGroupType AddImGroup;
        
        public AddImGroupRequest() {
        }
        
        public AddImGroupRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddImGroupType AddImGroup) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.AddImGroup = AddImGroup;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AddDistributionGroupToImListRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDistributionGroupToImListType AddDistributionGroupToImList;
        
        public AddDistributionGroupToImListRequest() {
        }
        
        public AddDistributionGroupToImListRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDistributionGroupToImListType AddDistributionGroupToImList) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.AddDistributionGroupToImList = AddDistributionGroupToImList;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetImItemListRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetImItemListType GetImItemList;
        
        public GetImItemListRequest() {
        }
        
        public GetImItemListRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetImItemListType GetImItemList) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.GetImItemList = GetImItemList;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetImItemsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetImItemsType GetImItems;
        
        public GetImItemsRequest() {
        }
        
        public GetImItemsRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetImItemsType GetImItems) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.GetImItems = GetImItems;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveContactFromImListRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveContactFromImListType RemoveContactFromImList;
        
        public RemoveContactFromImListRequest() {
        }
        
        public RemoveContactFromImListRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveContactFromImListType RemoveContactFromImList) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.RemoveContactFromImList = RemoveContactFromImList;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveDistributionGroupFromImListRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDistributionGroupFromImListType RemoveDistributionGroupFromImList;
        
        public RemoveDistributionGroupFromImListRequest() {
        }
        
        public RemoveDistributionGroupFromImListRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDistributionGroupFromImListType RemoveDistributionGroupFromImList) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.RemoveDistributionGroupFromImList = RemoveDistributionGroupFromImList;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveImGroupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveImGroupType RemoveImGroup;
        
        public RemoveImGroupRequest() {
        }
        
        public RemoveImGroupRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveImGroupType RemoveImGroup) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.RemoveImGroup = RemoveImGroup;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetImGroupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetImGroupType SetImGroup;
        
        public SetImGroupRequest() {
        }
        
        public SetImGroupRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetImGroupType SetImGroup) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.SetImGroup = SetImGroup;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetImListMigrationCompletedRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetImListMigrationCompletedType SetImListMigrationCompleted;
        
        public SetImListMigrationCompletedRequest() {
        }
        
        public SetImListMigrationCompletedRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SetImListMigrationCompletedType SetImListMigrationCompleted) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.SetImListMigrationCompleted = SetImListMigrationCompleted;
        }
    }
}
