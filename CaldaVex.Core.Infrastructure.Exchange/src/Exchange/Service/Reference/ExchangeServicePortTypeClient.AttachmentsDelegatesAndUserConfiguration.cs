namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    /// <remarks/>
    public partial class ExchangeServicePortTypeClient : System.ServiceModel.ClientBase<ExchangeServicePortType>, ExchangeServicePortType {
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CopyItemResponse> ExchangeServicePortType.CopyItemAsync(CopyItemRequest request) {
            return base.Channel.CopyItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<CopyItemResponse> CopyItemAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CopyItemType CopyItem) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CopyItemRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CopyItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.CopyItem = CopyItem;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).CopyItemAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.ArchiveItem(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemRequest request) {
            return base.Channel.ArchiveItem(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo ArchiveItem(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemType ArchiveItem1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemResponseType ArchiveItemResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ArchiveItem = ArchiveItem1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).ArchiveItem(inValue);
            ArchiveItemResponse1 = retVal.ArchiveItemResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.ArchiveItemAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemRequest request) {
            return base.Channel.ArchiveItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemResponse> ArchiveItemAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemType ArchiveItem) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ArchiveItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ArchiveItem = ArchiveItem;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).ArchiveItemAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.CreateAttachment(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentRequest request) {
            return base.Channel.CreateAttachment(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo CreateAttachment(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentType CreateAttachment1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentResponseType CreateAttachmentResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.CreateAttachment = CreateAttachment1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).CreateAttachment(inValue);
            CreateAttachmentResponse1 = retVal.CreateAttachmentResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.CreateAttachmentAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentRequest request) {
            return base.Channel.CreateAttachmentAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentResponse> CreateAttachmentAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentType CreateAttachment) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateAttachmentRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.CreateAttachment = CreateAttachment;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).CreateAttachmentAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.DeleteAttachment(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentRequest request) {
            return base.Channel.DeleteAttachment(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo DeleteAttachment(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentType DeleteAttachment1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentResponseType DeleteAttachmentResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DeleteAttachment = DeleteAttachment1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).DeleteAttachment(inValue);
            DeleteAttachmentResponse1 = retVal.DeleteAttachmentResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.DeleteAttachmentAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentRequest request) {
            return base.Channel.DeleteAttachmentAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentResponse> DeleteAttachmentAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentType DeleteAttachment) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteAttachmentRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DeleteAttachment = DeleteAttachment;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).DeleteAttachmentAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetAttachment(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentRequest request) {
            return base.Channel.GetAttachment(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetAttachment(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentType GetAttachment1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentResponseType GetAttachmentResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.GetAttachment = GetAttachment1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetAttachment(inValue);
            GetAttachmentResponse1 = retVal.GetAttachmentResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetAttachmentAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentRequest request) {
            return base.Channel.GetAttachmentAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentResponse> GetAttachmentAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentType GetAttachment) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetAttachmentRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.GetAttachment = GetAttachment;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetAttachmentAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetClientAccessToken(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenRequest request) {
            return base.Channel.GetClientAccessToken(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetClientAccessToken(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenType GetClientAccessToken1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenResponseType GetClientAccessTokenResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetClientAccessToken = GetClientAccessToken1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetClientAccessToken(inValue);
            GetClientAccessTokenResponse1 = retVal.GetClientAccessTokenResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetClientAccessTokenAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenRequest request) {
            return base.Channel.GetClientAccessTokenAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenResponse> GetClientAccessTokenAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenType GetClientAccessToken) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetClientAccessTokenRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetClientAccessToken = GetClientAccessToken;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetClientAccessTokenAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetDelegate(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateRequest request) {
            return base.Channel.GetDelegate(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetDelegate(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateType GetDelegate1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateResponseMessageType GetDelegateResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetDelegate = GetDelegate1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetDelegate(inValue);
            GetDelegateResponse1 = retVal.GetDelegateResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetDelegateAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateRequest request) {
            return base.Channel.GetDelegateAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateResponse> GetDelegateAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateType GetDelegate) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetDelegateRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetDelegate = GetDelegate;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetDelegateAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.AddDelegate(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateRequest request) {
            return base.Channel.AddDelegate(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo AddDelegate(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateType AddDelegate1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateResponseMessageType AddDelegateResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddDelegate = AddDelegate1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).AddDelegate(inValue);
            AddDelegateResponse1 = retVal.AddDelegateResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.AddDelegateAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateRequest request) {
            return base.Channel.AddDelegateAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateResponse> AddDelegateAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateType AddDelegate) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.AddDelegateRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.AddDelegate = AddDelegate;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).AddDelegateAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.RemoveDelegate(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateRequest request) {
            return base.Channel.RemoveDelegate(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo RemoveDelegate(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateType RemoveDelegate1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateResponseMessageType RemoveDelegateResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveDelegate = RemoveDelegate1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).RemoveDelegate(inValue);
            RemoveDelegateResponse1 = retVal.RemoveDelegateResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.RemoveDelegateAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateRequest request) {
            return base.Channel.RemoveDelegateAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateResponse> RemoveDelegateAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateType RemoveDelegate) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RemoveDelegateRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.RemoveDelegate = RemoveDelegate;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).RemoveDelegateAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.UpdateDelegate(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateRequest request) {
            return base.Channel.UpdateDelegate(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo UpdateDelegate(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateType UpdateDelegate1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateResponseMessageType UpdateDelegateResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UpdateDelegate = UpdateDelegate1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).UpdateDelegate(inValue);
            UpdateDelegateResponse1 = retVal.UpdateDelegateResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.UpdateDelegateAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateRequest request) {
            return base.Channel.UpdateDelegateAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateResponse> UpdateDelegateAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateType UpdateDelegate) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateDelegateRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UpdateDelegate = UpdateDelegate;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).UpdateDelegateAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.CreateUserConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationRequest request) {
            return base.Channel.CreateUserConfiguration(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo CreateUserConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationType CreateUserConfiguration1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationResponseType CreateUserConfigurationResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.CreateUserConfiguration = CreateUserConfiguration1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).CreateUserConfiguration(inValue);
            CreateUserConfigurationResponse1 = retVal.CreateUserConfigurationResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.CreateUserConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationRequest request) {
            return base.Channel.CreateUserConfigurationAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationResponse> CreateUserConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationType CreateUserConfiguration) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.CreateUserConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.CreateUserConfiguration = CreateUserConfiguration;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).CreateUserConfigurationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.DeleteUserConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationRequest request) {
            return base.Channel.DeleteUserConfiguration(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo DeleteUserConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationType DeleteUserConfiguration1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationResponseType DeleteUserConfigurationResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DeleteUserConfiguration = DeleteUserConfiguration1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).DeleteUserConfiguration(inValue);
            DeleteUserConfigurationResponse1 = retVal.DeleteUserConfigurationResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.DeleteUserConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationRequest request) {
            return base.Channel.DeleteUserConfigurationAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationResponse> DeleteUserConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationType DeleteUserConfiguration) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.DeleteUserConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DeleteUserConfiguration = DeleteUserConfiguration;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).DeleteUserConfigurationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetUserConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationRequest request) {
            return base.Channel.GetUserConfiguration(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetUserConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationType GetUserConfiguration1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationResponseType GetUserConfigurationResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetUserConfiguration = GetUserConfiguration1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetUserConfiguration(inValue);
            GetUserConfigurationResponse1 = retVal.GetUserConfigurationResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetUserConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationRequest request) {
            return base.Channel.GetUserConfigurationAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationResponse> GetUserConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationType GetUserConfiguration) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetUserConfiguration = GetUserConfiguration;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetUserConfigurationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.UpdateUserConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationRequest request) {
            return base.Channel.UpdateUserConfiguration(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo UpdateUserConfiguration(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationType UpdateUserConfiguration1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationResponseType UpdateUserConfigurationResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UpdateUserConfiguration = UpdateUserConfiguration1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).UpdateUserConfiguration(inValue);
            UpdateUserConfigurationResponse1 = retVal.UpdateUserConfigurationResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.UpdateUserConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationRequest request) {
            return base.Channel.UpdateUserConfigurationAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationResponse> UpdateUserConfigurationAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.MailboxCultureType MailboxCulture, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationType UpdateUserConfiguration) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.UpdateUserConfigurationRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UpdateUserConfiguration = UpdateUserConfiguration;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).UpdateUserConfigurationAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityResponse CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetUserAvailability(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityRequest request) {
            return base.Channel.GetUserAvailability(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetUserAvailability(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityRequestType GetUserAvailabilityRequest1, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityResponseType GetUserAvailabilityResponse1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetUserAvailabilityRequest1 = GetUserAvailabilityRequest1;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityResponse retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetUserAvailability(inValue);
            GetUserAvailabilityResponse1 = retVal.GetUserAvailabilityResponse1;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityResponse> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetUserAvailabilityAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityRequest request) {
            return base.Channel.GetUserAvailabilityAsync(request);
        }
        
        public System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityResponse> GetUserAvailabilityAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.TimeZoneContextType TimeZoneContext, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.RequestServerVersion RequestServerVersion, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityRequestType GetUserAvailabilityRequest1) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityRequest inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserAvailabilityRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetUserAvailabilityRequest1 = GetUserAvailabilityRequest1;
            return ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetUserAvailabilityAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsResponse1 CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetUserOofSettings(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsRequest1 request) {
            return base.Channel.GetUserOofSettings(request);
        }
        
        public CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ServerVersionInfo GetUserOofSettings(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeImpersonationType ExchangeImpersonation, CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsRequest GetUserOofSettingsRequest, out CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsResponse GetUserOofSettingsResponse) {
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsRequest1 inValue = new CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsRequest1();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.GetUserOofSettingsRequest = GetUserOofSettingsRequest;
            CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsResponse1 retVal = ((CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType)(this)).GetUserOofSettings(inValue);
            GetUserOofSettingsResponse = retVal.GetUserOofSettingsResponse;
            return retVal.ServerVersionInfo;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsResponse1> CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortType.GetUserOofSettingsAsync(CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.GetUserOofSettingsRequest1 request) {
            return base.Channel.GetUserOofSettingsAsync(request);
        }
    }
}
