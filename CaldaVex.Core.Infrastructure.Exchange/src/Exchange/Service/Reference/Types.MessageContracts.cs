namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DisableAppRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public DisableAppType DisableApp;
        
        public DisableAppRequest() {
        }
        
        public DisableAppRequest(RequestServerVersion RequestServerVersion, DisableAppType DisableApp) {
            this.RequestServerVersion = RequestServerVersion;
            this.DisableApp = DisableApp;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ExpandDLRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ExpandDLType ExpandDL;
        
        public ExpandDLRequest() {
        }
        
        public ExpandDLRequest(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, ExpandDLType ExpandDL) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.ExpandDL = ExpandDL;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class FindMessageTrackingReportRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public FindMessageTrackingReportRequestType FindMessageTrackingReport;
        
        public FindMessageTrackingReportRequest() {
        }
        
        public FindMessageTrackingReportRequest(RequestServerVersion RequestServerVersion, FindMessageTrackingReportRequestType FindMessageTrackingReport) {
            this.RequestServerVersion = RequestServerVersion;
            this.FindMessageTrackingReport = FindMessageTrackingReport;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAppManifestsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetAppManifestsType GetAppManifests;
        
        public GetAppManifestsRequest() {
        }
        
        public GetAppManifestsRequest(RequestServerVersion RequestServerVersion, GetAppManifestsType GetAppManifests) {
            this.RequestServerVersion = RequestServerVersion;
            this.GetAppManifests = GetAppManifests;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAppMarketplaceUrlRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetAppMarketplaceUrlType GetAppMarketplaceUrl;
        
        public GetAppMarketplaceUrlRequest() {
        }
        
        public GetAppMarketplaceUrlRequest(RequestServerVersion RequestServerVersion, GetAppMarketplaceUrlType GetAppMarketplaceUrl) {
            this.RequestServerVersion = RequestServerVersion;
            this.GetAppMarketplaceUrl = GetAppMarketplaceUrl;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetClientAccessTokenRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetClientAccessTokenType GetClientAccessToken;
        
        public GetClientAccessTokenRequest() {
        }
        
        public GetClientAccessTokenRequest(RequestServerVersion RequestServerVersion, GetClientAccessTokenType GetClientAccessToken) {
            this.RequestServerVersion = RequestServerVersion;
            this.GetClientAccessToken = GetClientAccessToken;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMessageTrackingReportRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetMessageTrackingReportRequestType GetMessageTrackingReport;
        
        public GetMessageTrackingReportRequest() {
        }
        
        public GetMessageTrackingReportRequest(RequestServerVersion RequestServerVersion, GetMessageTrackingReportRequestType GetMessageTrackingReport) {
            this.RequestServerVersion = RequestServerVersion;
            this.GetMessageTrackingReport = GetMessageTrackingReport;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSharingFolderRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetSharingFolderType GetSharingFolder;
        
        public GetSharingFolderRequest() {
        }
        
        public GetSharingFolderRequest(RequestServerVersion RequestServerVersion, GetSharingFolderType GetSharingFolder) {
            this.RequestServerVersion = RequestServerVersion;
            this.GetSharingFolder = GetSharingFolder;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSharingMetadataRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetSharingMetadataType GetSharingMetadata;
        
        public GetSharingMetadataRequest() {
        }
        
        public GetSharingMetadataRequest(RequestServerVersion RequestServerVersion, GetSharingMetadataType GetSharingMetadata) {
            this.RequestServerVersion = RequestServerVersion;
            this.GetSharingMetadata = GetSharingMetadata;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserAvailabilityRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public TimeZoneContextType TimeZoneContext;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserAvailabilityRequestType GetUserAvailabilityRequest1;
        
        public GetUserAvailabilityRequest() {
        }
        
        public GetUserAvailabilityRequest(ExchangeImpersonationType ExchangeImpersonation, TimeZoneContextType TimeZoneContext, RequestServerVersion RequestServerVersion, GetUserAvailabilityRequestType GetUserAvailabilityRequest1) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.TimeZoneContext = TimeZoneContext;
            this.RequestServerVersion = RequestServerVersion;
            this.GetUserAvailabilityRequest1 = GetUserAvailabilityRequest1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserOofSettingsRequest1 {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserOofSettingsRequest GetUserOofSettingsRequest;
        
        public GetUserOofSettingsRequest1() {
        }
        
        public GetUserOofSettingsRequest1(ExchangeImpersonationType ExchangeImpersonation, GetUserOofSettingsRequest GetUserOofSettingsRequest) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.GetUserOofSettingsRequest = GetUserOofSettingsRequest;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserPhotoRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserPhotoType GetUserPhoto;
        
        public GetUserPhotoRequest() {
        }
        
        public GetUserPhotoRequest(RequestServerVersion RequestServerVersion, GetUserPhotoType GetUserPhoto) {
            this.RequestServerVersion = RequestServerVersion;
            this.GetUserPhoto = GetUserPhoto;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserRetentionPolicyTagsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserRetentionPolicyTagsType GetUserRetentionPolicyTags;
        
        public GetUserRetentionPolicyTagsRequest() {
        }
        
        public GetUserRetentionPolicyTagsRequest(RequestServerVersion RequestServerVersion, GetUserRetentionPolicyTagsType GetUserRetentionPolicyTags) {
            this.RequestServerVersion = RequestServerVersion;
            this.GetUserRetentionPolicyTags = GetUserRetentionPolicyTags;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class InstallAppRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public InstallAppType InstallApp;
        
        public InstallAppRequest() {
        }
        
        public InstallAppRequest(RequestServerVersion RequestServerVersion, InstallAppType InstallApp) {
            this.RequestServerVersion = RequestServerVersion;
            this.InstallApp = InstallApp;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RefreshSharingFolderRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public RefreshSharingFolderType RefreshSharingFolder;
        
        public RefreshSharingFolderRequest() {
        }
        
        public RefreshSharingFolderRequest(RequestServerVersion RequestServerVersion, RefreshSharingFolderType RefreshSharingFolder) {
            this.RequestServerVersion = RequestServerVersion;
            this.RefreshSharingFolder = RefreshSharingFolder;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ResolveNamesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public MailboxCultureType MailboxCulture;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ResolveNamesType ResolveNames;
        
        public ResolveNamesRequest() {
        }
        
        public ResolveNamesRequest(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, ResolveNamesType ResolveNames) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.MailboxCulture = MailboxCulture;
            this.RequestServerVersion = RequestServerVersion;
            this.ResolveNames = ResolveNames;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetUserOofSettingsRequest1 {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ExchangeImpersonationType ExchangeImpersonation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SetUserOofSettingsRequest SetUserOofSettingsRequest;
        
        public SetUserOofSettingsRequest1() {
        }
        
        public SetUserOofSettingsRequest1(ExchangeImpersonationType ExchangeImpersonation, SetUserOofSettingsRequest SetUserOofSettingsRequest) {
            this.ExchangeImpersonation = ExchangeImpersonation;
            this.SetUserOofSettingsRequest = SetUserOofSettingsRequest;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UninstallAppRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UninstallAppType UninstallApp;
        
        public UninstallAppRequest() {
        }
        
        public UninstallAppRequest(RequestServerVersion RequestServerVersion, UninstallAppType UninstallApp) {
            this.RequestServerVersion = RequestServerVersion;
            this.UninstallApp = UninstallApp;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UnpinTeamMailboxRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public RequestServerVersion RequestServerVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UnpinTeamMailboxRequestType UnpinTeamMailbox;
        
        public UnpinTeamMailboxRequest() {
        }
        
        public UnpinTeamMailboxRequest(RequestServerVersion RequestServerVersion, UnpinTeamMailboxRequestType UnpinTeamMailbox) {
            this.RequestServerVersion = RequestServerVersion;
            this.UnpinTeamMailbox = UnpinTeamMailbox;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AddDelegateResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddDelegateResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public AddDelegateResponseMessageType AddDelegateResponse1;
        
        public AddDelegateResponse() {
        }
        
        public AddDelegateResponse(ServerVersionInfo ServerVersionInfo, AddDelegateResponseMessageType AddDelegateResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.AddDelegateResponse1 = AddDelegateResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AddDistributionGroupToImListResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddDistributionGroupToImListResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public AddDistributionGroupToImListResponseMessageType AddDistributionGroupToImListResponse1;
        
        public AddDistributionGroupToImListResponse() {
        }
        
        public AddDistributionGroupToImListResponse(ServerVersionInfo ServerVersionInfo, AddDistributionGroupToImListResponseMessageType AddDistributionGroupToImListResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.AddDistributionGroupToImListResponse1 = AddDistributionGroupToImListResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AddImContactToGroupResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddImContactToGroupResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public AddImContactToGroupResponseMessageType AddImContactToGroupResponse1;
        
        public AddImContactToGroupResponse() {
        }
        
        public AddImContactToGroupResponse(ServerVersionInfo ServerVersionInfo, AddImContactToGroupResponseMessageType AddImContactToGroupResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.AddImContactToGroupResponse1 = AddImContactToGroupResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AddImGroupResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddImGroupResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public AddImGroupResponseMessageType AddImGroupResponse1;
        
        public AddImGroupResponse() {
        }
        
        public AddImGroupResponse(ServerVersionInfo ServerVersionInfo, AddImGroupResponseMessageType AddImGroupResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.AddImGroupResponse1 = AddImGroupResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AddNewImContactToGroupResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddNewImContactToGroupResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public AddNewImContactToGroupResponseMessageType AddNewImContactToGroupResponse1;
        
        public AddNewImContactToGroupResponse() {
        }
        
        public AddNewImContactToGroupResponse(ServerVersionInfo ServerVersionInfo, AddNewImContactToGroupResponseMessageType AddNewImContactToGroupResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.AddNewImContactToGroupResponse1 = AddNewImContactToGroupResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AddNewTelUriContactToGroupResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AddNewTelUriContactToGroupResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public AddNewTelUriContactToGroupResponseMessageType AddNewTelUriContactToGroupResponse1;
        
        public AddNewTelUriContactToGroupResponse() {
        }
        
        public AddNewTelUriContactToGroupResponse(ServerVersionInfo ServerVersionInfo, AddNewTelUriContactToGroupResponseMessageType AddNewTelUriContactToGroupResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.AddNewTelUriContactToGroupResponse1 = AddNewTelUriContactToGroupResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ApplyConversationActionResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ApplyConversationActionResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ApplyConversationActionResponseType ApplyConversationActionResponse1;
        
        public ApplyConversationActionResponse() {
        }
        
        public ApplyConversationActionResponse(ServerVersionInfo ServerVersionInfo, ApplyConversationActionResponseType ApplyConversationActionResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.ApplyConversationActionResponse1 = ApplyConversationActionResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ArchiveItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ArchiveItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ArchiveItemResponseType ArchiveItemResponse1;
        
        public ArchiveItemResponse() {
        }
        
        public ArchiveItemResponse(ServerVersionInfo ServerVersionInfo, ArchiveItemResponseType ArchiveItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.ArchiveItemResponse1 = ArchiveItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ConvertIdResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ConvertIdResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ConvertIdResponseType ConvertIdResponse1;
        
        public ConvertIdResponse() {
        }
        
        public ConvertIdResponse(ServerVersionInfo ServerVersionInfo, ConvertIdResponseType ConvertIdResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.ConvertIdResponse1 = ConvertIdResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CopyFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CopyFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CopyFolderResponseType CopyFolderResponse1;
        
        public CopyFolderResponse() {
        }
        
        public CopyFolderResponse(ServerVersionInfo ServerVersionInfo, CopyFolderResponseType CopyFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.CopyFolderResponse1 = CopyFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CopyItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CopyItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CopyItemResponseType CopyItemResponse1;
        
        public CopyItemResponse() {
        }
        
        public CopyItemResponse(ServerVersionInfo ServerVersionInfo, CopyItemResponseType CopyItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.CopyItemResponse1 = CopyItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateAttachmentResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CreateAttachmentResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CreateAttachmentResponseType CreateAttachmentResponse1;
        
        public CreateAttachmentResponse() {
        }
        
        public CreateAttachmentResponse(ServerVersionInfo ServerVersionInfo, CreateAttachmentResponseType CreateAttachmentResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.CreateAttachmentResponse1 = CreateAttachmentResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CreateFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CreateFolderResponseType CreateFolderResponse1;
        
        public CreateFolderResponse() {
        }
        
        public CreateFolderResponse(ServerVersionInfo ServerVersionInfo, CreateFolderResponseType CreateFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.CreateFolderResponse1 = CreateFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateFolderPathResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CreateFolderPathResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CreateFolderPathResponseType CreateFolderPathResponse1;
        
        public CreateFolderPathResponse() {
        }
        
        public CreateFolderPathResponse(ServerVersionInfo ServerVersionInfo, CreateFolderPathResponseType CreateFolderPathResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.CreateFolderPathResponse1 = CreateFolderPathResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CreateItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CreateItemResponseType CreateItemResponse1;
        
        public CreateItemResponse() {
        }
        
        public CreateItemResponse(ServerVersionInfo ServerVersionInfo, CreateItemResponseType CreateItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.CreateItemResponse1 = CreateItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateManagedFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CreateManagedFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CreateManagedFolderResponseType CreateManagedFolderResponse1;
        
        public CreateManagedFolderResponse() {
        }
        
        public CreateManagedFolderResponse(ServerVersionInfo ServerVersionInfo, CreateManagedFolderResponseType CreateManagedFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.CreateManagedFolderResponse1 = CreateManagedFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateUserConfigurationResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CreateUserConfigurationResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public CreateUserConfigurationResponseType CreateUserConfigurationResponse1;
        
        public CreateUserConfigurationResponse() {
        }
        
        public CreateUserConfigurationResponse(ServerVersionInfo ServerVersionInfo, CreateUserConfigurationResponseType CreateUserConfigurationResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.CreateUserConfigurationResponse1 = CreateUserConfigurationResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteAttachmentResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteAttachmentResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public DeleteAttachmentResponseType DeleteAttachmentResponse1;
        
        public DeleteAttachmentResponse() {
        }
        
        public DeleteAttachmentResponse(ServerVersionInfo ServerVersionInfo, DeleteAttachmentResponseType DeleteAttachmentResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.DeleteAttachmentResponse1 = DeleteAttachmentResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public DeleteFolderResponseType DeleteFolderResponse1;
        
        public DeleteFolderResponse() {
        }
        
        public DeleteFolderResponse(ServerVersionInfo ServerVersionInfo, DeleteFolderResponseType DeleteFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.DeleteFolderResponse1 = DeleteFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public DeleteItemResponseType DeleteItemResponse1;
        
        public DeleteItemResponse() {
        }
        
        public DeleteItemResponse(ServerVersionInfo ServerVersionInfo, DeleteItemResponseType DeleteItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.DeleteItemResponse1 = DeleteItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeleteUserConfigurationResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeleteUserConfigurationResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public DeleteUserConfigurationResponseType DeleteUserConfigurationResponse1;
        
        public DeleteUserConfigurationResponse() {
        }
        
        public DeleteUserConfigurationResponse(ServerVersionInfo ServerVersionInfo, DeleteUserConfigurationResponseType DeleteUserConfigurationResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.DeleteUserConfigurationResponse1 = DeleteUserConfigurationResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DisableAppResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DisableAppResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public DisableAppResponseType DisableAppResponse1;
        
        public DisableAppResponse() {
        }
        
        public DisableAppResponse(ServerVersionInfo ServerVersionInfo, DisableAppResponseType DisableAppResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.DisableAppResponse1 = DisableAppResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DisconnectPhoneCallResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DisconnectPhoneCallResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public DisconnectPhoneCallResponseMessageType DisconnectPhoneCallResponse1;
        
        public DisconnectPhoneCallResponse() {
        }
        
        public DisconnectPhoneCallResponse(ServerVersionInfo ServerVersionInfo, DisconnectPhoneCallResponseMessageType DisconnectPhoneCallResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.DisconnectPhoneCallResponse1 = DisconnectPhoneCallResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class EmptyFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="EmptyFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public EmptyFolderResponseType EmptyFolderResponse1;
        
        public EmptyFolderResponse() {
        }
        
        public EmptyFolderResponse(ServerVersionInfo ServerVersionInfo, EmptyFolderResponseType EmptyFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.EmptyFolderResponse1 = EmptyFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ExpandDLResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ExpandDLResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ExpandDLResponseType ExpandDLResponse1;
        
        public ExpandDLResponse() {
        }
        
        public ExpandDLResponse(ServerVersionInfo ServerVersionInfo, ExpandDLResponseType ExpandDLResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.ExpandDLResponse1 = ExpandDLResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ExportItemsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ExportItemsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ExportItemsResponseType ExportItemsResponse1;
        
        public ExportItemsResponse() {
        }
        
        public ExportItemsResponse(ServerVersionInfo ServerVersionInfo, ExportItemsResponseType ExportItemsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.ExportItemsResponse1 = ExportItemsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class FindConversationResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FindConversationResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public FindConversationResponseMessageType FindConversationResponse1;
        
        public FindConversationResponse() {
        }
        
        public FindConversationResponse(ServerVersionInfo ServerVersionInfo, FindConversationResponseMessageType FindConversationResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.FindConversationResponse1 = FindConversationResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class FindFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FindFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public FindFolderResponseType FindFolderResponse1;
        
        public FindFolderResponse() {
        }
        
        public FindFolderResponse(ServerVersionInfo ServerVersionInfo, FindFolderResponseType FindFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.FindFolderResponse1 = FindFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class FindItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FindItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public FindItemResponseType FindItemResponse1;
        
        public FindItemResponse() {
        }
        
        public FindItemResponse(ServerVersionInfo ServerVersionInfo, FindItemResponseType FindItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.FindItemResponse1 = FindItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class FindMessageTrackingReportResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FindMessageTrackingReportResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public FindMessageTrackingReportResponseMessageType FindMessageTrackingReportResponse1;
        
        public FindMessageTrackingReportResponse() {
        }
        
        public FindMessageTrackingReportResponse(ServerVersionInfo ServerVersionInfo, FindMessageTrackingReportResponseMessageType FindMessageTrackingReportResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.FindMessageTrackingReportResponse1 = FindMessageTrackingReportResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class FindPeopleResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FindPeopleResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public FindPeopleResponseMessageType FindPeopleResponse1;
        
        public FindPeopleResponse() {
        }
        
        public FindPeopleResponse(ServerVersionInfo ServerVersionInfo, FindPeopleResponseMessageType FindPeopleResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.FindPeopleResponse1 = FindPeopleResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAppManifestsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAppManifestsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetAppManifestsResponseType GetAppManifestsResponse1;
        
        public GetAppManifestsResponse() {
        }
        
        public GetAppManifestsResponse(ServerVersionInfo ServerVersionInfo, GetAppManifestsResponseType GetAppManifestsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetAppManifestsResponse1 = GetAppManifestsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAppMarketplaceUrlResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAppMarketplaceUrlResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetAppMarketplaceUrlResponseMessageType GetAppMarketplaceUrlResponse1;
        
        public GetAppMarketplaceUrlResponse() {
        }
        
        public GetAppMarketplaceUrlResponse(ServerVersionInfo ServerVersionInfo, GetAppMarketplaceUrlResponseMessageType GetAppMarketplaceUrlResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetAppMarketplaceUrlResponse1 = GetAppMarketplaceUrlResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAttachmentResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAttachmentResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetAttachmentResponseType GetAttachmentResponse1;
        
        public GetAttachmentResponse() {
        }
        
        public GetAttachmentResponse(ServerVersionInfo ServerVersionInfo, GetAttachmentResponseType GetAttachmentResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetAttachmentResponse1 = GetAttachmentResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetClientAccessTokenResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetClientAccessTokenResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetClientAccessTokenResponseType GetClientAccessTokenResponse1;
        
        public GetClientAccessTokenResponse() {
        }
        
        public GetClientAccessTokenResponse(ServerVersionInfo ServerVersionInfo, GetClientAccessTokenResponseType GetClientAccessTokenResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetClientAccessTokenResponse1 = GetClientAccessTokenResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetConversationItemsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetConversationItemsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetConversationItemsResponseType GetConversationItemsResponse1;
        
        public GetConversationItemsResponse() {
        }
        
        public GetConversationItemsResponse(ServerVersionInfo ServerVersionInfo, GetConversationItemsResponseType GetConversationItemsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetConversationItemsResponse1 = GetConversationItemsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDelegateResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDelegateResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetDelegateResponseMessageType GetDelegateResponse1;
        
        public GetDelegateResponse() {
        }
        
        public GetDelegateResponse(ServerVersionInfo ServerVersionInfo, GetDelegateResponseMessageType GetDelegateResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetDelegateResponse1 = GetDelegateResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDiscoverySearchConfigurationResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDiscoverySearchConfigurationResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetDiscoverySearchConfigurationResponseMessageType GetDiscoverySearchConfigurationResponse1;
        
        public GetDiscoverySearchConfigurationResponse() {
        }
        
        public GetDiscoverySearchConfigurationResponse(ServerVersionInfo ServerVersionInfo, GetDiscoverySearchConfigurationResponseMessageType GetDiscoverySearchConfigurationResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetDiscoverySearchConfigurationResponse1 = GetDiscoverySearchConfigurationResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEventsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEventsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetEventsResponseType GetEventsResponse1;
        
        public GetEventsResponse() {
        }
        
        public GetEventsResponse(ServerVersionInfo ServerVersionInfo, GetEventsResponseType GetEventsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetEventsResponse1 = GetEventsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetFolderResponseType GetFolderResponse1;
        
        public GetFolderResponse() {
        }
        
        public GetFolderResponse(ServerVersionInfo ServerVersionInfo, GetFolderResponseType GetFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetFolderResponse1 = GetFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHoldOnMailboxesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHoldOnMailboxesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetHoldOnMailboxesResponseMessageType GetHoldOnMailboxesResponse1;
        
        public GetHoldOnMailboxesResponse() {
        }
        
        public GetHoldOnMailboxesResponse(ServerVersionInfo ServerVersionInfo, GetHoldOnMailboxesResponseMessageType GetHoldOnMailboxesResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetHoldOnMailboxesResponse1 = GetHoldOnMailboxesResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetImItemListResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetImItemListResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetImItemListResponseMessageType GetImItemListResponse1;
        
        public GetImItemListResponse() {
        }
        
        public GetImItemListResponse(ServerVersionInfo ServerVersionInfo, GetImItemListResponseMessageType GetImItemListResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetImItemListResponse1 = GetImItemListResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetImItemsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetImItemsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetImItemsResponseMessageType GetImItemsResponse1;
        
        public GetImItemsResponse() {
        }
        
        public GetImItemsResponse(ServerVersionInfo ServerVersionInfo, GetImItemsResponseMessageType GetImItemsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetImItemsResponse1 = GetImItemsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetInboxRulesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetInboxRulesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetInboxRulesResponseType GetInboxRulesResponse1;
        
        public GetInboxRulesResponse() {
        }
        
        public GetInboxRulesResponse(ServerVersionInfo ServerVersionInfo, GetInboxRulesResponseType GetInboxRulesResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetInboxRulesResponse1 = GetInboxRulesResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetItemResponseType GetItemResponse1;
        
        public GetItemResponse() {
        }
        
        public GetItemResponse(ServerVersionInfo ServerVersionInfo, GetItemResponseType GetItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetItemResponse1 = GetItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMailTipsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMailTipsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetMailTipsResponseMessageType GetMailTipsResponse1;
        
        public GetMailTipsResponse() {
        }
        
        public GetMailTipsResponse(ServerVersionInfo ServerVersionInfo, GetMailTipsResponseMessageType GetMailTipsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetMailTipsResponse1 = GetMailTipsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetMessageTrackingReportResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetMessageTrackingReportResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetMessageTrackingReportResponseMessageType GetMessageTrackingReportResponse1;
        
        public GetMessageTrackingReportResponse() {
        }
        
        public GetMessageTrackingReportResponse(ServerVersionInfo ServerVersionInfo, GetMessageTrackingReportResponseMessageType GetMessageTrackingReportResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetMessageTrackingReportResponse1 = GetMessageTrackingReportResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetNonIndexableItemDetailsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetNonIndexableItemDetailsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetNonIndexableItemDetailsResponseMessageType GetNonIndexableItemDetailsResponse1;
        
        public GetNonIndexableItemDetailsResponse() {
        }
        
        public GetNonIndexableItemDetailsResponse(ServerVersionInfo ServerVersionInfo, GetNonIndexableItemDetailsResponseMessageType GetNonIndexableItemDetailsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetNonIndexableItemDetailsResponse1 = GetNonIndexableItemDetailsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetNonIndexableItemStatisticsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetNonIndexableItemStatisticsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetNonIndexableItemStatisticsResponseMessageType GetNonIndexableItemStatisticsResponse1;
        
        public GetNonIndexableItemStatisticsResponse() {
        }
        
        public GetNonIndexableItemStatisticsResponse(ServerVersionInfo ServerVersionInfo, GetNonIndexableItemStatisticsResponseMessageType GetNonIndexableItemStatisticsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetNonIndexableItemStatisticsResponse1 = GetNonIndexableItemStatisticsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPasswordExpirationDateResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPasswordExpirationDateResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetPasswordExpirationDateResponseMessageType GetPasswordExpirationDateResponse1;
        
        public GetPasswordExpirationDateResponse() {
        }
        
        public GetPasswordExpirationDateResponse(ServerVersionInfo ServerVersionInfo, GetPasswordExpirationDateResponseMessageType GetPasswordExpirationDateResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetPasswordExpirationDateResponse1 = GetPasswordExpirationDateResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPersonaResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetPersonaResponseMessageType GetPersonaResponseMessage;
        
        public GetPersonaResponse() {
        }
        
        public GetPersonaResponse(ServerVersionInfo ServerVersionInfo, GetPersonaResponseMessageType GetPersonaResponseMessage) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetPersonaResponseMessage = GetPersonaResponseMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPhoneCallInformationResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPhoneCallInformationResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetPhoneCallInformationResponseMessageType GetPhoneCallInformationResponse1;
        
        public GetPhoneCallInformationResponse() {
        }
        
        public GetPhoneCallInformationResponse(ServerVersionInfo ServerVersionInfo, GetPhoneCallInformationResponseMessageType GetPhoneCallInformationResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetPhoneCallInformationResponse1 = GetPhoneCallInformationResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRoomListsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetRoomListsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetRoomListsResponseMessageType GetRoomListsResponse1;
        
        public GetRoomListsResponse() {
        }
        
        public GetRoomListsResponse(ServerVersionInfo ServerVersionInfo, GetRoomListsResponseMessageType GetRoomListsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetRoomListsResponse1 = GetRoomListsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetRoomsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetRoomsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetRoomsResponseMessageType GetRoomsResponse1;
        
        public GetRoomsResponse() {
        }
        
        public GetRoomsResponse(ServerVersionInfo ServerVersionInfo, GetRoomsResponseMessageType GetRoomsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetRoomsResponse1 = GetRoomsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSearchableMailboxesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSearchableMailboxesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetSearchableMailboxesResponseMessageType GetSearchableMailboxesResponse1;
        
        public GetSearchableMailboxesResponse() {
        }
        
        public GetSearchableMailboxesResponse(ServerVersionInfo ServerVersionInfo, GetSearchableMailboxesResponseMessageType GetSearchableMailboxesResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetSearchableMailboxesResponse1 = GetSearchableMailboxesResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetServerTimeZonesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetServerTimeZonesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetServerTimeZonesResponseType GetServerTimeZonesResponse1;
        
        public GetServerTimeZonesResponse() {
        }
        
        public GetServerTimeZonesResponse(ServerVersionInfo ServerVersionInfo, GetServerTimeZonesResponseType GetServerTimeZonesResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetServerTimeZonesResponse1 = GetServerTimeZonesResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetServiceConfigurationResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetServiceConfigurationResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetServiceConfigurationResponseMessageType GetServiceConfigurationResponse1;
        
        public GetServiceConfigurationResponse() {
        }
        
        public GetServiceConfigurationResponse(ServerVersionInfo ServerVersionInfo, GetServiceConfigurationResponseMessageType GetServiceConfigurationResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetServiceConfigurationResponse1 = GetServiceConfigurationResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSharingFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSharingFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetSharingFolderResponseMessageType GetSharingFolderResponse1;
        
        public GetSharingFolderResponse() {
        }
        
        public GetSharingFolderResponse(ServerVersionInfo ServerVersionInfo, GetSharingFolderResponseMessageType GetSharingFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetSharingFolderResponse1 = GetSharingFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSharingMetadataResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSharingMetadataResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetSharingMetadataResponseMessageType GetSharingMetadataResponse1;
        
        public GetSharingMetadataResponse() {
        }
        
        public GetSharingMetadataResponse(ServerVersionInfo ServerVersionInfo, GetSharingMetadataResponseMessageType GetSharingMetadataResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetSharingMetadataResponse1 = GetSharingMetadataResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetStreamingEventsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetStreamingEventsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetStreamingEventsResponseType GetStreamingEventsResponse1;
        
        public GetStreamingEventsResponse() {
        }
        
        public GetStreamingEventsResponse(ServerVersionInfo ServerVersionInfo, GetStreamingEventsResponseType GetStreamingEventsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetStreamingEventsResponse1 = GetStreamingEventsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserAvailabilityResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUserAvailabilityResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserAvailabilityResponseType GetUserAvailabilityResponse1;
        
        public GetUserAvailabilityResponse() {
        }
        
        public GetUserAvailabilityResponse(ServerVersionInfo ServerVersionInfo, GetUserAvailabilityResponseType GetUserAvailabilityResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetUserAvailabilityResponse1 = GetUserAvailabilityResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserConfigurationResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUserConfigurationResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserConfigurationResponseType GetUserConfigurationResponse1;
        
        public GetUserConfigurationResponse() {
        }
        
        public GetUserConfigurationResponse(ServerVersionInfo ServerVersionInfo, GetUserConfigurationResponseType GetUserConfigurationResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetUserConfigurationResponse1 = GetUserConfigurationResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserOofSettingsResponse1 {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserOofSettingsResponse GetUserOofSettingsResponse;
        
        public GetUserOofSettingsResponse1() {
        }
        
        public GetUserOofSettingsResponse1(ServerVersionInfo ServerVersionInfo, GetUserOofSettingsResponse GetUserOofSettingsResponse) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetUserOofSettingsResponse = GetUserOofSettingsResponse;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserPhotoResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUserPhotoResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserPhotoResponseMessageType GetUserPhotoResponse1;
        
        public GetUserPhotoResponse() {
        }
        
        public GetUserPhotoResponse(ServerVersionInfo ServerVersionInfo, GetUserPhotoResponseMessageType GetUserPhotoResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetUserPhotoResponse1 = GetUserPhotoResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUserRetentionPolicyTagsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUserRetentionPolicyTagsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public GetUserRetentionPolicyTagsResponseMessageType GetUserRetentionPolicyTagsResponse1;
        
        public GetUserRetentionPolicyTagsResponse() {
        }
        
        public GetUserRetentionPolicyTagsResponse(ServerVersionInfo ServerVersionInfo, GetUserRetentionPolicyTagsResponseMessageType GetUserRetentionPolicyTagsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.GetUserRetentionPolicyTagsResponse1 = GetUserRetentionPolicyTagsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class InstallAppResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="InstallAppResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public InstallAppResponseType InstallAppResponse1;
        
        public InstallAppResponse() {
        }
        
        public InstallAppResponse(ServerVersionInfo ServerVersionInfo, InstallAppResponseType InstallAppResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.InstallAppResponse1 = InstallAppResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class MarkAllItemsAsReadResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MarkAllItemsAsReadResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public MarkAllItemsAsReadResponseType MarkAllItemsAsReadResponse1;
        
        public MarkAllItemsAsReadResponse() {
        }
        
        public MarkAllItemsAsReadResponse(ServerVersionInfo ServerVersionInfo, MarkAllItemsAsReadResponseType MarkAllItemsAsReadResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.MarkAllItemsAsReadResponse1 = MarkAllItemsAsReadResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class MarkAsJunkResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MarkAsJunkResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public MarkAsJunkResponseType MarkAsJunkResponse1;
        
        public MarkAsJunkResponse() {
        }
        
        public MarkAsJunkResponse(ServerVersionInfo ServerVersionInfo, MarkAsJunkResponseType MarkAsJunkResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.MarkAsJunkResponse1 = MarkAsJunkResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class MoveFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MoveFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public MoveFolderResponseType MoveFolderResponse1;
        
        public MoveFolderResponse() {
        }
        
        public MoveFolderResponse(ServerVersionInfo ServerVersionInfo, MoveFolderResponseType MoveFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.MoveFolderResponse1 = MoveFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class MoveItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="MoveItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public MoveItemResponseType MoveItemResponse1;
        
        public MoveItemResponse() {
        }
        
        public MoveItemResponse(ServerVersionInfo ServerVersionInfo, MoveItemResponseType MoveItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.MoveItemResponse1 = MoveItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PlayOnPhoneResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PlayOnPhoneResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public PlayOnPhoneResponseMessageType PlayOnPhoneResponse1;
        
        public PlayOnPhoneResponse() {
        }
        
        public PlayOnPhoneResponse(ServerVersionInfo ServerVersionInfo, PlayOnPhoneResponseMessageType PlayOnPhoneResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.PlayOnPhoneResponse1 = PlayOnPhoneResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RefreshSharingFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RefreshSharingFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public RefreshSharingFolderResponseMessageType RefreshSharingFolderResponse1;
        
        public RefreshSharingFolderResponse() {
        }
        
        public RefreshSharingFolderResponse(ServerVersionInfo ServerVersionInfo, RefreshSharingFolderResponseMessageType RefreshSharingFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.RefreshSharingFolderResponse1 = RefreshSharingFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveContactFromImListResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RemoveContactFromImListResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public RemoveContactFromImListResponseMessageType RemoveContactFromImListResponse1;
        
        public RemoveContactFromImListResponse() {
        }
        
        public RemoveContactFromImListResponse(ServerVersionInfo ServerVersionInfo, RemoveContactFromImListResponseMessageType RemoveContactFromImListResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.RemoveContactFromImListResponse1 = RemoveContactFromImListResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveDelegateResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RemoveDelegateResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public RemoveDelegateResponseMessageType RemoveDelegateResponse1;
        
        public RemoveDelegateResponse() {
        }
        
        public RemoveDelegateResponse(ServerVersionInfo ServerVersionInfo, RemoveDelegateResponseMessageType RemoveDelegateResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.RemoveDelegateResponse1 = RemoveDelegateResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveDistributionGroupFromImListResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RemoveDistributionGroupFromImListResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public RemoveDistributionGroupFromImListResponseMessageType RemoveDistributionGroupFromImListResponse1;
        
        public RemoveDistributionGroupFromImListResponse() {
        }
        
        public RemoveDistributionGroupFromImListResponse(ServerVersionInfo ServerVersionInfo, RemoveDistributionGroupFromImListResponseMessageType RemoveDistributionGroupFromImListResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.RemoveDistributionGroupFromImListResponse1 = RemoveDistributionGroupFromImListResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveImContactFromGroupResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RemoveImContactFromGroupResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public RemoveImContactFromGroupResponseMessageType RemoveImContactFromGroupResponse1;
        
        public RemoveImContactFromGroupResponse() {
        }
        
        public RemoveImContactFromGroupResponse(ServerVersionInfo ServerVersionInfo, RemoveImContactFromGroupResponseMessageType RemoveImContactFromGroupResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.RemoveImContactFromGroupResponse1 = RemoveImContactFromGroupResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RemoveImGroupResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RemoveImGroupResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public RemoveImGroupResponseMessageType RemoveImGroupResponse1;
        
        public RemoveImGroupResponse() {
        }
        
        public RemoveImGroupResponse(ServerVersionInfo ServerVersionInfo, RemoveImGroupResponseMessageType RemoveImGroupResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.RemoveImGroupResponse1 = RemoveImGroupResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ResolveNamesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ResolveNamesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ResolveNamesResponseType ResolveNamesResponse1;
        
        public ResolveNamesResponse() {
        }
        
        public ResolveNamesResponse(ServerVersionInfo ServerVersionInfo, ResolveNamesResponseType ResolveNamesResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.ResolveNamesResponse1 = ResolveNamesResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SearchMailboxesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SearchMailboxesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SearchMailboxesResponseType SearchMailboxesResponse1;
        
        public SearchMailboxesResponse() {
        }
        
        public SearchMailboxesResponse(ServerVersionInfo ServerVersionInfo, SearchMailboxesResponseType SearchMailboxesResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SearchMailboxesResponse1 = SearchMailboxesResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SendItemResponseType SendItemResponse1;
        
        public SendItemResponse() {
        }
        
        public SendItemResponse(ServerVersionInfo ServerVersionInfo, SendItemResponseType SendItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SendItemResponse1 = SendItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetHoldOnMailboxesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SetHoldOnMailboxesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SetHoldOnMailboxesResponseMessageType SetHoldOnMailboxesResponse1;
        
        public SetHoldOnMailboxesResponse() {
        }
        
        public SetHoldOnMailboxesResponse(ServerVersionInfo ServerVersionInfo, SetHoldOnMailboxesResponseMessageType SetHoldOnMailboxesResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SetHoldOnMailboxesResponse1 = SetHoldOnMailboxesResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetImGroupResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SetImGroupResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SetImGroupResponseMessageType SetImGroupResponse1;
        
        public SetImGroupResponse() {
        }
        
        public SetImGroupResponse(ServerVersionInfo ServerVersionInfo, SetImGroupResponseMessageType SetImGroupResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SetImGroupResponse1 = SetImGroupResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetImListMigrationCompletedResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SetImListMigrationCompletedResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SetImListMigrationCompletedResponseMessageType SetImListMigrationCompletedResponse1;
        
        public SetImListMigrationCompletedResponse() {
        }
        
        public SetImListMigrationCompletedResponse(ServerVersionInfo ServerVersionInfo, SetImListMigrationCompletedResponseMessageType SetImListMigrationCompletedResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SetImListMigrationCompletedResponse1 = SetImListMigrationCompletedResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetTeamMailboxResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SetTeamMailboxResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SetTeamMailboxResponseMessageType SetTeamMailboxResponse1;
        
        public SetTeamMailboxResponse() {
        }
        
        public SetTeamMailboxResponse(ServerVersionInfo ServerVersionInfo, SetTeamMailboxResponseMessageType SetTeamMailboxResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SetTeamMailboxResponse1 = SetTeamMailboxResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SetUserOofSettingsResponse1 {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SetUserOofSettingsResponse SetUserOofSettingsResponse;
        
        public SetUserOofSettingsResponse1() {
        }
        
        public SetUserOofSettingsResponse1(ServerVersionInfo ServerVersionInfo, SetUserOofSettingsResponse SetUserOofSettingsResponse) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SetUserOofSettingsResponse = SetUserOofSettingsResponse;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SubscribeResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SubscribeResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SubscribeResponseType SubscribeResponse1;
        
        public SubscribeResponse() {
        }
        
        public SubscribeResponse(ServerVersionInfo ServerVersionInfo, SubscribeResponseType SubscribeResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SubscribeResponse1 = SubscribeResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SyncFolderHierarchyResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncFolderHierarchyResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SyncFolderHierarchyResponseType SyncFolderHierarchyResponse1;
        
        public SyncFolderHierarchyResponse() {
        }
        
        public SyncFolderHierarchyResponse(ServerVersionInfo ServerVersionInfo, SyncFolderHierarchyResponseType SyncFolderHierarchyResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SyncFolderHierarchyResponse1 = SyncFolderHierarchyResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SyncFolderItemsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncFolderItemsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SyncFolderItemsResponseType SyncFolderItemsResponse1;
        
        public SyncFolderItemsResponse() {
        }
        
        public SyncFolderItemsResponse(ServerVersionInfo ServerVersionInfo, SyncFolderItemsResponseType SyncFolderItemsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.SyncFolderItemsResponse1 = SyncFolderItemsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UninstallAppResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UninstallAppResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UninstallAppResponseType UninstallAppResponse1;
        
        public UninstallAppResponse() {
        }
        
        public UninstallAppResponse(ServerVersionInfo ServerVersionInfo, UninstallAppResponseType UninstallAppResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UninstallAppResponse1 = UninstallAppResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UnpinTeamMailboxResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UnpinTeamMailboxResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UnpinTeamMailboxResponseMessageType UnpinTeamMailboxResponse1;
        
        public UnpinTeamMailboxResponse() {
        }
        
        public UnpinTeamMailboxResponse(ServerVersionInfo ServerVersionInfo, UnpinTeamMailboxResponseMessageType UnpinTeamMailboxResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UnpinTeamMailboxResponse1 = UnpinTeamMailboxResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UnsubscribeResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UnsubscribeResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UnsubscribeResponseType UnsubscribeResponse1;
        
        public UnsubscribeResponse() {
        }
        
        public UnsubscribeResponse(ServerVersionInfo ServerVersionInfo, UnsubscribeResponseType UnsubscribeResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UnsubscribeResponse1 = UnsubscribeResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateDelegateResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateDelegateResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UpdateDelegateResponseMessageType UpdateDelegateResponse1;
        
        public UpdateDelegateResponse() {
        }
        
        public UpdateDelegateResponse(ServerVersionInfo ServerVersionInfo, UpdateDelegateResponseMessageType UpdateDelegateResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UpdateDelegateResponse1 = UpdateDelegateResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateFolderResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateFolderResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UpdateFolderResponseType UpdateFolderResponse1;
        
        public UpdateFolderResponse() {
        }
        
        public UpdateFolderResponse(ServerVersionInfo ServerVersionInfo, UpdateFolderResponseType UpdateFolderResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UpdateFolderResponse1 = UpdateFolderResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateInboxRulesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateInboxRulesResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UpdateInboxRulesResponseType UpdateInboxRulesResponse1;
        
        public UpdateInboxRulesResponse() {
        }
        
        public UpdateInboxRulesResponse(ServerVersionInfo ServerVersionInfo, UpdateInboxRulesResponseType UpdateInboxRulesResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UpdateInboxRulesResponse1 = UpdateInboxRulesResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateItemResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateItemResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UpdateItemResponseType UpdateItemResponse1;
        
        public UpdateItemResponse() {
        }
        
        public UpdateItemResponse(ServerVersionInfo ServerVersionInfo, UpdateItemResponseType UpdateItemResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UpdateItemResponse1 = UpdateItemResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateItemInRecoverableItemsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateItemInRecoverableItemsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UpdateItemInRecoverableItemsResponseType UpdateItemInRecoverableItemsResponse1;
        
        public UpdateItemInRecoverableItemsResponse() {
        }
        
        public UpdateItemInRecoverableItemsResponse(ServerVersionInfo ServerVersionInfo, UpdateItemInRecoverableItemsResponseType UpdateItemInRecoverableItemsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UpdateItemInRecoverableItemsResponse1 = UpdateItemInRecoverableItemsResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateUserConfigurationResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateUserConfigurationResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UpdateUserConfigurationResponseType UpdateUserConfigurationResponse1;
        
        public UpdateUserConfigurationResponse() {
        }
        
        public UpdateUserConfigurationResponse(ServerVersionInfo ServerVersionInfo, UpdateUserConfigurationResponseType UpdateUserConfigurationResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UpdateUserConfigurationResponse1 = UpdateUserConfigurationResponse1;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadItemsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
        public ServerVersionInfo ServerVersionInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadItemsResponse", Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public UploadItemsResponseType UploadItemsResponse1;
        
        public UploadItemsResponse() {
        }
        
        public UploadItemsResponse(ServerVersionInfo ServerVersionInfo, UploadItemsResponseType UploadItemsResponse1) {
            this.ServerVersionInfo = ServerVersionInfo;
            this.UploadItemsResponse1 = UploadItemsResponse1;
        }
    }
}
