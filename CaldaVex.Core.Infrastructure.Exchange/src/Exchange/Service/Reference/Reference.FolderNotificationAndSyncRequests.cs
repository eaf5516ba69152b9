namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateFolderRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateFolderType UpdateFolder;
        
        public UpdateFolderRequest() {
        }
        
        public UpdateFolderRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateFolderType UpdateFolder) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.TimeZoneContext = TimeZoneContext;
            this.UpdateFolder = UpdateFolder;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class MoveFolderRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MoveFolderType MoveFolder;
        
        public MoveFolderRequest() {
        }
        
        public MoveFolderRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MoveFolderType MoveFolder) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.MoveFolder = MoveFolder;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CopyFolderRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CopyFolderType CopyFolder;
        
        public CopyFolderRequest() {
        }
        
        public CopyFolderRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CopyFolderType CopyFolder) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.CopyFolder = CopyFolder;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SubscribeRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SubscribeType Subscribe;
        
        public SubscribeRequest() {
        }
        
        public SubscribeRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SubscribeType Subscribe) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.Subscribe = Subscribe;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UnsubscribeRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnsubscribeType Unsubscribe;
        
        public UnsubscribeRequest() {
        }
        
        public UnsubscribeRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UnsubscribeType Unsubscribe) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.Unsubscribe = Unsubscribe;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEventsRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetEventsType GetEvents;
        
        public GetEventsRequest() {
        }
        
        public GetEventsRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetEventsType GetEvents) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.GetEvents = GetEvents;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetStreamingEventsRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetStreamingEventsType GetStreamingEvents;
        
        public GetStreamingEventsRequest() {
        }
        
        public GetStreamingEventsRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetStreamingEventsType GetStreamingEvents) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.GetStreamingEvents = GetStreamingEvents;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SyncFolderHierarchyRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SyncFolderHierarchyType SyncFolderHierarchy;
        
        public SyncFolderHierarchyRequest() {
        }
        
        public SyncFolderHierarchyRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SyncFolderHierarchyType SyncFolderHierarchy) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.SyncFolderHierarchy = SyncFolderHierarchy;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SyncFolderItemsRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SyncFolderItemsType SyncFolderItems;
        
        public SyncFolderItemsRequest() {
        }
        
        public SyncFolderItemsRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.SyncFolderItemsType SyncFolderItems) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.SyncFolderItems = SyncFolderItems;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateManagedFolderRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateManagedFolderRequestType CreateManagedFolder;
        
        public CreateManagedFolderRequest() {
        }
        
        public CreateManagedFolderRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateManagedFolderRequestType CreateManagedFolder) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.CreateManagedFolder = CreateManagedFolder;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetItemRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DateTimePrecisionType DateTimePrecision;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetItemType GetItem;
        
        public GetItemRequest() {
        }
        
        public GetItemRequest(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DateTimePrecisionType DateTimePrecision, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ManagementRoleType ManagementRole, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetItemType GetItem) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.TimeZoneContext = TimeZoneContext;
            this.DateTimePrecision = DateTimePrecision;
            this.ManagementRole = ManagementRole;
            this.GetItem = GetItem;
        }
    }
}
