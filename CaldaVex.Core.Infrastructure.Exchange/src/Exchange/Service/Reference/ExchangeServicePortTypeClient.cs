namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ExchangeServicePortTypeClient : System.ServiceModel.ClientBase<ExchangeServicePortType>, ExchangeServicePortType {
        public ExchangeServicePortTypeClient() {
        }

        public ExchangeServicePortTypeClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public ExchangeServicePortTypeClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public ExchangeServicePortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public ExchangeServicePortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ResolveNamesResponse ExchangeServicePortType.ResolveNames(ResolveNamesRequest request) {
            return base.Channel.ResolveNames(request);
        }

        public ServerVersionInfo ResolveNames(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, ResolveNamesType ResolveNames1, out ResolveNamesResponseType ResolveNamesResponse1) {
            ResolveNamesRequest inValue = new ResolveNamesRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ResolveNames = ResolveNames1;
            ResolveNamesResponse retVal = ((ExchangeServicePortType)(this)).ResolveNames(inValue);
            ResolveNamesResponse1 = retVal.ResolveNamesResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ResolveNamesResponse> ExchangeServicePortType.ResolveNamesAsync(ResolveNamesRequest request) {
            return base.Channel.ResolveNamesAsync(request);
        }

        public System.Threading.Tasks.Task<ResolveNamesResponse> ResolveNamesAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, ResolveNamesType ResolveNames) {
            ResolveNamesRequest inValue = new ResolveNamesRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ResolveNames = ResolveNames;
            return ((ExchangeServicePortType)(this)).ResolveNamesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExpandDLResponse ExchangeServicePortType.ExpandDL(ExpandDLRequest request) {
            return base.Channel.ExpandDL(request);
        }

        public ServerVersionInfo ExpandDL(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, ExpandDLType ExpandDL1, out ExpandDLResponseType ExpandDLResponse1) {
            ExpandDLRequest inValue = new ExpandDLRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExpandDL = ExpandDL1;
            ExpandDLResponse retVal = ((ExchangeServicePortType)(this)).ExpandDL(inValue);
            ExpandDLResponse1 = retVal.ExpandDLResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ExpandDLResponse> ExchangeServicePortType.ExpandDLAsync(ExpandDLRequest request) {
            return base.Channel.ExpandDLAsync(request);
        }

        public System.Threading.Tasks.Task<ExpandDLResponse> ExpandDLAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, ExpandDLType ExpandDL) {
            ExpandDLRequest inValue = new ExpandDLRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExpandDL = ExpandDL;
            return ((ExchangeServicePortType)(this)).ExpandDLAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetServerTimeZonesResponse ExchangeServicePortType.GetServerTimeZones(GetServerTimeZonesRequest request) {
            return base.Channel.GetServerTimeZones(request);
        }

        public ServerVersionInfo GetServerTimeZones(MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetServerTimeZonesType GetServerTimeZones1, out GetServerTimeZonesResponseType GetServerTimeZonesResponse1) {
            GetServerTimeZonesRequest inValue = new GetServerTimeZonesRequest();
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetServerTimeZones = GetServerTimeZones1;
            GetServerTimeZonesResponse retVal = ((ExchangeServicePortType)(this)).GetServerTimeZones(inValue);
            GetServerTimeZonesResponse1 = retVal.GetServerTimeZonesResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetServerTimeZonesResponse> ExchangeServicePortType.GetServerTimeZonesAsync(GetServerTimeZonesRequest request) {
            return base.Channel.GetServerTimeZonesAsync(request);
        }

        public System.Threading.Tasks.Task<GetServerTimeZonesResponse> GetServerTimeZonesAsync(MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetServerTimeZonesType GetServerTimeZones) {
            GetServerTimeZonesRequest inValue = new GetServerTimeZonesRequest();
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetServerTimeZones = GetServerTimeZones;
            return ((ExchangeServicePortType)(this)).GetServerTimeZonesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FindFolderResponse ExchangeServicePortType.FindFolder(FindFolderRequest request) {
            return base.Channel.FindFolder(request);
        }

        public ServerVersionInfo FindFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, ManagementRoleType ManagementRole, FindFolderType FindFolder1, out FindFolderResponseType FindFolderResponse1) {
            FindFolderRequest inValue = new FindFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.ManagementRole = ManagementRole;
            inValue.FindFolder = FindFolder1;
            FindFolderResponse retVal = ((ExchangeServicePortType)(this)).FindFolder(inValue);
            FindFolderResponse1 = retVal.FindFolderResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<FindFolderResponse> ExchangeServicePortType.FindFolderAsync(FindFolderRequest request) {
            return base.Channel.FindFolderAsync(request);
        }

        public System.Threading.Tasks.Task<FindFolderResponse> FindFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, ManagementRoleType ManagementRole, FindFolderType FindFolder) {
            FindFolderRequest inValue = new FindFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.ManagementRole = ManagementRole;
            inValue.FindFolder = FindFolder;
            return ((ExchangeServicePortType)(this)).FindFolderAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FindItemResponse ExchangeServicePortType.FindItem(FindItemRequest request) {
            return base.Channel.FindItem(request);
        }

        public ServerVersionInfo FindItem(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, DateTimePrecisionType DateTimePrecision, ManagementRoleType ManagementRole, FindItemType FindItem1, out FindItemResponseType FindItemResponse1) {
            FindItemRequest inValue = new FindItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.DateTimePrecision = DateTimePrecision;
            inValue.ManagementRole = ManagementRole;
            inValue.FindItem = FindItem1;
            FindItemResponse retVal = ((ExchangeServicePortType)(this)).FindItem(inValue);
            FindItemResponse1 = retVal.FindItemResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<FindItemResponse> ExchangeServicePortType.FindItemAsync(FindItemRequest request) {
            return base.Channel.FindItemAsync(request);
        }

        public System.Threading.Tasks.Task<FindItemResponse> FindItemAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, DateTimePrecisionType DateTimePrecision, ManagementRoleType ManagementRole, FindItemType FindItem) {
            FindItemRequest inValue = new FindItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.DateTimePrecision = DateTimePrecision;
            inValue.ManagementRole = ManagementRole;
            inValue.FindItem = FindItem;
            return ((ExchangeServicePortType)(this)).FindItemAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetFolderResponse ExchangeServicePortType.GetFolder(GetFolderRequest request) {
            return base.Channel.GetFolder(request);
        }

        public ServerVersionInfo GetFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, ManagementRoleType ManagementRole, GetFolderType GetFolder1, out GetFolderResponseType GetFolderResponse1) {
            GetFolderRequest inValue = new GetFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.ManagementRole = ManagementRole;
            inValue.GetFolder = GetFolder1;
            GetFolderResponse retVal = ((ExchangeServicePortType)(this)).GetFolder(inValue);
            GetFolderResponse1 = retVal.GetFolderResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetFolderResponse> ExchangeServicePortType.GetFolderAsync(GetFolderRequest request) {
            return base.Channel.GetFolderAsync(request);
        }

        public System.Threading.Tasks.Task<GetFolderResponse> GetFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, ManagementRoleType ManagementRole, GetFolderType GetFolder) {
            GetFolderRequest inValue = new GetFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.ManagementRole = ManagementRole;
            inValue.GetFolder = GetFolder;
            return ((ExchangeServicePortType)(this)).GetFolderAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadItemsResponse ExchangeServicePortType.UploadItems(UploadItemsRequest request) {
            return base.Channel.UploadItems(request);
        }

        public ServerVersionInfo UploadItems(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, UploadItemsType UploadItems1, out UploadItemsResponseType UploadItemsResponse1) {
            UploadItemsRequest inValue = new UploadItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UploadItems = UploadItems1;
            UploadItemsResponse retVal = ((ExchangeServicePortType)(this)).UploadItems(inValue);
            UploadItemsResponse1 = retVal.UploadItemsResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadItemsResponse> ExchangeServicePortType.UploadItemsAsync(UploadItemsRequest request) {
            return base.Channel.UploadItemsAsync(request);
        }

        public System.Threading.Tasks.Task<UploadItemsResponse> UploadItemsAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, UploadItemsType UploadItems) {
            UploadItemsRequest inValue = new UploadItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.UploadItems = UploadItems;
            return ((ExchangeServicePortType)(this)).UploadItemsAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExportItemsResponse ExchangeServicePortType.ExportItems(ExportItemsRequest request) {
            return base.Channel.ExportItems(request);
        }

        public ServerVersionInfo ExportItems(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, ExportItemsType ExportItems1, out ExportItemsResponseType ExportItemsResponse1) {
            ExportItemsRequest inValue = new ExportItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.ExportItems = ExportItems1;
            ExportItemsResponse retVal = ((ExchangeServicePortType)(this)).ExportItems(inValue);
            ExportItemsResponse1 = retVal.ExportItemsResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ExportItemsResponse> ExchangeServicePortType.ExportItemsAsync(ExportItemsRequest request) {
            return base.Channel.ExportItemsAsync(request);
        }

        public System.Threading.Tasks.Task<ExportItemsResponse> ExportItemsAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, ExportItemsType ExportItems) {
            ExportItemsRequest inValue = new ExportItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.ExportItems = ExportItems;
            return ((ExchangeServicePortType)(this)).ExportItemsAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ConvertIdResponse ExchangeServicePortType.ConvertId(ConvertIdRequest request) {
            return base.Channel.ConvertId(request);
        }

        public ServerVersionInfo ConvertId(ExchangeImpersonationType ExchangeImpersonation, RequestServerVersion RequestServerVersion, ConvertIdType ConvertId1, out ConvertIdResponseType ConvertIdResponse1) {
            ConvertIdRequest inValue = new ConvertIdRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ConvertId = ConvertId1;
            ConvertIdResponse retVal = ((ExchangeServicePortType)(this)).ConvertId(inValue);
            ConvertIdResponse1 = retVal.ConvertIdResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ConvertIdResponse> ExchangeServicePortType.ConvertIdAsync(ConvertIdRequest request) {
            return base.Channel.ConvertIdAsync(request);
        }

        public System.Threading.Tasks.Task<ConvertIdResponse> ConvertIdAsync(ExchangeImpersonationType ExchangeImpersonation, RequestServerVersion RequestServerVersion, ConvertIdType ConvertId) {
            ConvertIdRequest inValue = new ConvertIdRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ConvertId = ConvertId;
            return ((ExchangeServicePortType)(this)).ConvertIdAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateFolderResponse ExchangeServicePortType.CreateFolder(CreateFolderRequest request) {
            return base.Channel.CreateFolder(request);
        }

        public ServerVersionInfo CreateFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, CreateFolderType CreateFolder1, out CreateFolderResponseType CreateFolderResponse1) {
            CreateFolderRequest inValue = new CreateFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.CreateFolder = CreateFolder1;
            CreateFolderResponse retVal = ((ExchangeServicePortType)(this)).CreateFolder(inValue);
            CreateFolderResponse1 = retVal.CreateFolderResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateFolderResponse> ExchangeServicePortType.CreateFolderAsync(CreateFolderRequest request) {
            return base.Channel.CreateFolderAsync(request);
        }

        public System.Threading.Tasks.Task<CreateFolderResponse> CreateFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, CreateFolderType CreateFolder) {
            CreateFolderRequest inValue = new CreateFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.CreateFolder = CreateFolder;
            return ((ExchangeServicePortType)(this)).CreateFolderAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateFolderPathResponse ExchangeServicePortType.CreateFolderPath(CreateFolderPathRequest request) {
            return base.Channel.CreateFolderPath(request);
        }

        public ServerVersionInfo CreateFolderPath(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, CreateFolderPathType CreateFolderPath1, out CreateFolderPathResponseType CreateFolderPathResponse1) {
            CreateFolderPathRequest inValue = new CreateFolderPathRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.CreateFolderPath = CreateFolderPath1;
            CreateFolderPathResponse retVal = ((ExchangeServicePortType)(this)).CreateFolderPath(inValue);
            CreateFolderPathResponse1 = retVal.CreateFolderPathResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateFolderPathResponse> ExchangeServicePortType.CreateFolderPathAsync(CreateFolderPathRequest request) {
            return base.Channel.CreateFolderPathAsync(request);
        }

        public System.Threading.Tasks.Task<CreateFolderPathResponse> CreateFolderPathAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, CreateFolderPathType CreateFolderPath) {
            CreateFolderPathRequest inValue = new CreateFolderPathRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.CreateFolderPath = CreateFolderPath;
            return ((ExchangeServicePortType)(this)).CreateFolderPathAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteFolderResponse ExchangeServicePortType.DeleteFolder(DeleteFolderRequest request) {
            return base.Channel.DeleteFolder(request);
        }

        public ServerVersionInfo DeleteFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, DeleteFolderType DeleteFolder1, out DeleteFolderResponseType DeleteFolderResponse1) {
            DeleteFolderRequest inValue = new DeleteFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DeleteFolder = DeleteFolder1;
            DeleteFolderResponse retVal = ((ExchangeServicePortType)(this)).DeleteFolder(inValue);
            DeleteFolderResponse1 = retVal.DeleteFolderResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteFolderResponse> ExchangeServicePortType.DeleteFolderAsync(DeleteFolderRequest request) {
            return base.Channel.DeleteFolderAsync(request);
        }

        public System.Threading.Tasks.Task<DeleteFolderResponse> DeleteFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, DeleteFolderType DeleteFolder) {
            DeleteFolderRequest inValue = new DeleteFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DeleteFolder = DeleteFolder;
            return ((ExchangeServicePortType)(this)).DeleteFolderAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EmptyFolderResponse ExchangeServicePortType.EmptyFolder(EmptyFolderRequest request) {
            return base.Channel.EmptyFolder(request);
        }

        public ServerVersionInfo EmptyFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, EmptyFolderType EmptyFolder1, out EmptyFolderResponseType EmptyFolderResponse1) {
            EmptyFolderRequest inValue = new EmptyFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.EmptyFolder = EmptyFolder1;
            EmptyFolderResponse retVal = ((ExchangeServicePortType)(this)).EmptyFolder(inValue);
            EmptyFolderResponse1 = retVal.EmptyFolderResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<EmptyFolderResponse> ExchangeServicePortType.EmptyFolderAsync(EmptyFolderRequest request) {
            return base.Channel.EmptyFolderAsync(request);
        }

        public System.Threading.Tasks.Task<EmptyFolderResponse> EmptyFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, EmptyFolderType EmptyFolder) {
            EmptyFolderRequest inValue = new EmptyFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.EmptyFolder = EmptyFolder;
            return ((ExchangeServicePortType)(this)).EmptyFolderAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateFolderResponse ExchangeServicePortType.UpdateFolder(UpdateFolderRequest request) {
            return base.Channel.UpdateFolder(request);
        }

        public ServerVersionInfo UpdateFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, UpdateFolderType UpdateFolder1, out UpdateFolderResponseType UpdateFolderResponse1) {
            UpdateFolderRequest inValue = new UpdateFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.UpdateFolder = UpdateFolder1;
            UpdateFolderResponse retVal = ((ExchangeServicePortType)(this)).UpdateFolder(inValue);
            UpdateFolderResponse1 = retVal.UpdateFolderResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateFolderResponse> ExchangeServicePortType.UpdateFolderAsync(UpdateFolderRequest request) {
            return base.Channel.UpdateFolderAsync(request);
        }

        public System.Threading.Tasks.Task<UpdateFolderResponse> UpdateFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, UpdateFolderType UpdateFolder) {
            UpdateFolderRequest inValue = new UpdateFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.UpdateFolder = UpdateFolder;
            return ((ExchangeServicePortType)(this)).UpdateFolderAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MoveFolderResponse ExchangeServicePortType.MoveFolder(MoveFolderRequest request) {
            return base.Channel.MoveFolder(request);
        }

        public ServerVersionInfo MoveFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, MoveFolderType MoveFolder1, out MoveFolderResponseType MoveFolderResponse1) {
            MoveFolderRequest inValue = new MoveFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MoveFolder = MoveFolder1;
            MoveFolderResponse retVal = ((ExchangeServicePortType)(this)).MoveFolder(inValue);
            MoveFolderResponse1 = retVal.MoveFolderResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MoveFolderResponse> ExchangeServicePortType.MoveFolderAsync(MoveFolderRequest request) {
            return base.Channel.MoveFolderAsync(request);
        }

        public System.Threading.Tasks.Task<MoveFolderResponse> MoveFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, MoveFolderType MoveFolder) {
            MoveFolderRequest inValue = new MoveFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MoveFolder = MoveFolder;
            return ((ExchangeServicePortType)(this)).MoveFolderAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CopyFolderResponse ExchangeServicePortType.CopyFolder(CopyFolderRequest request) {
            return base.Channel.CopyFolder(request);
        }
    }
}
