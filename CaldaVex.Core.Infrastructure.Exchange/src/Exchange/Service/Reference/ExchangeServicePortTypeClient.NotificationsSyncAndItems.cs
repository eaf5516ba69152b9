namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    public partial class ExchangeServicePortTypeClient : System.ServiceModel.ClientBase<ExchangeServicePortType>, ExchangeServicePortType {
        
        public ServerVersionInfo CopyFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, CopyFolderType CopyFolder1, out CopyFolderResponseType CopyFolderResponse1) {
            CopyFolderRequest inValue = new CopyFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.CopyFolder = CopyFolder1;
            CopyFolderResponse retVal = ((ExchangeServicePortType)(this)).CopyFolder(inValue);
            CopyFolderResponse1 = retVal.CopyFolderResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CopyFolderResponse> ExchangeServicePortType.CopyFolderAsync(CopyFolderRequest request) {
            return base.Channel.CopyFolderAsync(request);
        }
        
        public System.Threading.Tasks.Task<CopyFolderResponse> CopyFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, CopyFolderType CopyFolder) {
            CopyFolderRequest inValue = new CopyFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.CopyFolder = CopyFolder;
            return ((ExchangeServicePortType)(this)).CopyFolderAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SubscribeResponse ExchangeServicePortType.Subscribe(SubscribeRequest request) {
            return base.Channel.Subscribe(request);
        }
        
        public ServerVersionInfo Subscribe(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SubscribeType Subscribe1, out SubscribeResponseType SubscribeResponse1) {
            SubscribeRequest inValue = new SubscribeRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.Subscribe = Subscribe1;
            SubscribeResponse retVal = ((ExchangeServicePortType)(this)).Subscribe(inValue);
            SubscribeResponse1 = retVal.SubscribeResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SubscribeResponse> ExchangeServicePortType.SubscribeAsync(SubscribeRequest request) {
            return base.Channel.SubscribeAsync(request);
        }
        
        public System.Threading.Tasks.Task<SubscribeResponse> SubscribeAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SubscribeType Subscribe) {
            SubscribeRequest inValue = new SubscribeRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.Subscribe = Subscribe;
            return ((ExchangeServicePortType)(this)).SubscribeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UnsubscribeResponse ExchangeServicePortType.Unsubscribe(UnsubscribeRequest request) {
            return base.Channel.Unsubscribe(request);
        }
        
        public ServerVersionInfo Unsubscribe(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, UnsubscribeType Unsubscribe1, out UnsubscribeResponseType UnsubscribeResponse1) {
            UnsubscribeRequest inValue = new UnsubscribeRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.Unsubscribe = Unsubscribe1;
            UnsubscribeResponse retVal = ((ExchangeServicePortType)(this)).Unsubscribe(inValue);
            UnsubscribeResponse1 = retVal.UnsubscribeResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UnsubscribeResponse> ExchangeServicePortType.UnsubscribeAsync(UnsubscribeRequest request) {
            return base.Channel.UnsubscribeAsync(request);
        }
        
        public System.Threading.Tasks.Task<UnsubscribeResponse> UnsubscribeAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, UnsubscribeType Unsubscribe) {
            UnsubscribeRequest inValue = new UnsubscribeRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.Unsubscribe = Unsubscribe;
            return ((ExchangeServicePortType)(this)).UnsubscribeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetEventsResponse ExchangeServicePortType.GetEvents(GetEventsRequest request) {
            return base.Channel.GetEvents(request);
        }
        
        public ServerVersionInfo GetEvents(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetEventsType GetEvents1, out GetEventsResponseType GetEventsResponse1) {
            GetEventsRequest inValue = new GetEventsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetEvents = GetEvents1;
            GetEventsResponse retVal = ((ExchangeServicePortType)(this)).GetEvents(inValue);
            GetEventsResponse1 = retVal.GetEventsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEventsResponse> ExchangeServicePortType.GetEventsAsync(GetEventsRequest request) {
            return base.Channel.GetEventsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetEventsResponse> GetEventsAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetEventsType GetEvents) {
            GetEventsRequest inValue = new GetEventsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetEvents = GetEvents;
            return ((ExchangeServicePortType)(this)).GetEventsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetStreamingEventsResponse ExchangeServicePortType.GetStreamingEvents(GetStreamingEventsRequest request) {
            return base.Channel.GetStreamingEvents(request);
        }
        
        public ServerVersionInfo GetStreamingEvents(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetStreamingEventsType GetStreamingEvents1, out GetStreamingEventsResponseType GetStreamingEventsResponse1) {
            GetStreamingEventsRequest inValue = new GetStreamingEventsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetStreamingEvents = GetStreamingEvents1;
            GetStreamingEventsResponse retVal = ((ExchangeServicePortType)(this)).GetStreamingEvents(inValue);
            GetStreamingEventsResponse1 = retVal.GetStreamingEventsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetStreamingEventsResponse> ExchangeServicePortType.GetStreamingEventsAsync(GetStreamingEventsRequest request) {
            return base.Channel.GetStreamingEventsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetStreamingEventsResponse> GetStreamingEventsAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetStreamingEventsType GetStreamingEvents) {
            GetStreamingEventsRequest inValue = new GetStreamingEventsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetStreamingEvents = GetStreamingEvents;
            return ((ExchangeServicePortType)(this)).GetStreamingEventsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SyncFolderHierarchyResponse ExchangeServicePortType.SyncFolderHierarchy(SyncFolderHierarchyRequest request) {
            return base.Channel.SyncFolderHierarchy(request);
        }
        
        public ServerVersionInfo SyncFolderHierarchy(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SyncFolderHierarchyType SyncFolderHierarchy1, out SyncFolderHierarchyResponseType SyncFolderHierarchyResponse1) {
            SyncFolderHierarchyRequest inValue = new SyncFolderHierarchyRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SyncFolderHierarchy = SyncFolderHierarchy1;
            SyncFolderHierarchyResponse retVal = ((ExchangeServicePortType)(this)).SyncFolderHierarchy(inValue);
            SyncFolderHierarchyResponse1 = retVal.SyncFolderHierarchyResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncFolderHierarchyResponse> ExchangeServicePortType.SyncFolderHierarchyAsync(SyncFolderHierarchyRequest request) {
            return base.Channel.SyncFolderHierarchyAsync(request);
        }
        
        public System.Threading.Tasks.Task<SyncFolderHierarchyResponse> SyncFolderHierarchyAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SyncFolderHierarchyType SyncFolderHierarchy) {
            SyncFolderHierarchyRequest inValue = new SyncFolderHierarchyRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SyncFolderHierarchy = SyncFolderHierarchy;
            return ((ExchangeServicePortType)(this)).SyncFolderHierarchyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SyncFolderItemsResponse ExchangeServicePortType.SyncFolderItems(SyncFolderItemsRequest request) {
            return base.Channel.SyncFolderItems(request);
        }
        
        public ServerVersionInfo SyncFolderItems(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SyncFolderItemsType SyncFolderItems1, out SyncFolderItemsResponseType SyncFolderItemsResponse1) {
            SyncFolderItemsRequest inValue = new SyncFolderItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SyncFolderItems = SyncFolderItems1;
            SyncFolderItemsResponse retVal = ((ExchangeServicePortType)(this)).SyncFolderItems(inValue);
            SyncFolderItemsResponse1 = retVal.SyncFolderItemsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncFolderItemsResponse> ExchangeServicePortType.SyncFolderItemsAsync(SyncFolderItemsRequest request) {
            return base.Channel.SyncFolderItemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SyncFolderItemsResponse> SyncFolderItemsAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SyncFolderItemsType SyncFolderItems) {
            SyncFolderItemsRequest inValue = new SyncFolderItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SyncFolderItems = SyncFolderItems;
            return ((ExchangeServicePortType)(this)).SyncFolderItemsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateManagedFolderResponse ExchangeServicePortType.CreateManagedFolder(CreateManagedFolderRequest request) {
            return base.Channel.CreateManagedFolder(request);
        }
        
        public ServerVersionInfo CreateManagedFolder(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, CreateManagedFolderRequestType CreateManagedFolder1, out CreateManagedFolderResponseType CreateManagedFolderResponse1) {
            CreateManagedFolderRequest inValue = new CreateManagedFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.CreateManagedFolder = CreateManagedFolder1;
            CreateManagedFolderResponse retVal = ((ExchangeServicePortType)(this)).CreateManagedFolder(inValue);
            CreateManagedFolderResponse1 = retVal.CreateManagedFolderResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateManagedFolderResponse> ExchangeServicePortType.CreateManagedFolderAsync(CreateManagedFolderRequest request) {
            return base.Channel.CreateManagedFolderAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateManagedFolderResponse> CreateManagedFolderAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, CreateManagedFolderRequestType CreateManagedFolder) {
            CreateManagedFolderRequest inValue = new CreateManagedFolderRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.CreateManagedFolder = CreateManagedFolder;
            return ((ExchangeServicePortType)(this)).CreateManagedFolderAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetItemResponse ExchangeServicePortType.GetItem(GetItemRequest request) {
            return base.Channel.GetItem(request);
        }
        
        public ServerVersionInfo GetItem(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, DateTimePrecisionType DateTimePrecision, ManagementRoleType ManagementRole, GetItemType GetItem1, out GetItemResponseType GetItemResponse1) {
            GetItemRequest inValue = new GetItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.DateTimePrecision = DateTimePrecision;
            inValue.ManagementRole = ManagementRole;
            inValue.GetItem = GetItem1;
            GetItemResponse retVal = ((ExchangeServicePortType)(this)).GetItem(inValue);
            GetItemResponse1 = retVal.GetItemResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetItemResponse> ExchangeServicePortType.GetItemAsync(GetItemRequest request) {
            return base.Channel.GetItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetItemResponse> GetItemAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, DateTimePrecisionType DateTimePrecision, ManagementRoleType ManagementRole, GetItemType GetItem) {
            GetItemRequest inValue = new GetItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.DateTimePrecision = DateTimePrecision;
            inValue.ManagementRole = ManagementRole;
            inValue.GetItem = GetItem;
            return ((ExchangeServicePortType)(this)).GetItemAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateItemResponse ExchangeServicePortType.CreateItem(CreateItemRequest request) {
            return base.Channel.CreateItem(request);
        }
        
        public ServerVersionInfo CreateItem(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, CreateItemType CreateItem1, out CreateItemResponseType CreateItemResponse1) {
            CreateItemRequest inValue = new CreateItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.CreateItem = CreateItem1;
            CreateItemResponse retVal = ((ExchangeServicePortType)(this)).CreateItem(inValue);
            CreateItemResponse1 = retVal.CreateItemResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<CreateItemResponse> ExchangeServicePortType.CreateItemAsync(CreateItemRequest request) {
            return base.Channel.CreateItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<CreateItemResponse> CreateItemAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, CreateItemType CreateItem) {
            CreateItemRequest inValue = new CreateItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.CreateItem = CreateItem;
            return ((ExchangeServicePortType)(this)).CreateItemAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteItemResponse ExchangeServicePortType.DeleteItem(DeleteItemRequest request) {
            return base.Channel.DeleteItem(request);
        }
        
        public ServerVersionInfo DeleteItem(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, DeleteItemType DeleteItem1, out DeleteItemResponseType DeleteItemResponse1) {
            DeleteItemRequest inValue = new DeleteItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DeleteItem = DeleteItem1;
            DeleteItemResponse retVal = ((ExchangeServicePortType)(this)).DeleteItem(inValue);
            DeleteItemResponse1 = retVal.DeleteItemResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteItemResponse> ExchangeServicePortType.DeleteItemAsync(DeleteItemRequest request) {
            return base.Channel.DeleteItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteItemResponse> DeleteItemAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, DeleteItemType DeleteItem) {
            DeleteItemRequest inValue = new DeleteItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.DeleteItem = DeleteItem;
            return ((ExchangeServicePortType)(this)).DeleteItemAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateItemResponse ExchangeServicePortType.UpdateItem(UpdateItemRequest request) {
            return base.Channel.UpdateItem(request);
        }
        
        public ServerVersionInfo UpdateItem(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, UpdateItemType UpdateItem1, out UpdateItemResponseType UpdateItemResponse1) {
            UpdateItemRequest inValue = new UpdateItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.UpdateItem = UpdateItem1;
            UpdateItemResponse retVal = ((ExchangeServicePortType)(this)).UpdateItem(inValue);
            UpdateItemResponse1 = retVal.UpdateItemResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateItemResponse> ExchangeServicePortType.UpdateItemAsync(UpdateItemRequest request) {
            return base.Channel.UpdateItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateItemResponse> UpdateItemAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, UpdateItemType UpdateItem) {
            UpdateItemRequest inValue = new UpdateItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.UpdateItem = UpdateItem;
            return ((ExchangeServicePortType)(this)).UpdateItemAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateItemInRecoverableItemsResponse ExchangeServicePortType.UpdateItemInRecoverableItems(UpdateItemInRecoverableItemsRequest request) {
            return base.Channel.UpdateItemInRecoverableItems(request);
        }
        
        public ServerVersionInfo UpdateItemInRecoverableItems(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, ManagementRoleType ManagementRole, UpdateItemInRecoverableItemsType UpdateItemInRecoverableItems1, out UpdateItemInRecoverableItemsResponseType UpdateItemInRecoverableItemsResponse1) {
            UpdateItemInRecoverableItemsRequest inValue = new UpdateItemInRecoverableItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.ManagementRole = ManagementRole;
            inValue.UpdateItemInRecoverableItems = UpdateItemInRecoverableItems1;
            UpdateItemInRecoverableItemsResponse retVal = ((ExchangeServicePortType)(this)).UpdateItemInRecoverableItems(inValue);
            UpdateItemInRecoverableItemsResponse1 = retVal.UpdateItemInRecoverableItemsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateItemInRecoverableItemsResponse> ExchangeServicePortType.UpdateItemInRecoverableItemsAsync(UpdateItemInRecoverableItemsRequest request) {
            return base.Channel.UpdateItemInRecoverableItemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateItemInRecoverableItemsResponse> UpdateItemInRecoverableItemsAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, ManagementRoleType ManagementRole, UpdateItemInRecoverableItemsType UpdateItemInRecoverableItems) {
            UpdateItemInRecoverableItemsRequest inValue = new UpdateItemInRecoverableItemsRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.ManagementRole = ManagementRole;
            inValue.UpdateItemInRecoverableItems = UpdateItemInRecoverableItems;
            return ((ExchangeServicePortType)(this)).UpdateItemInRecoverableItemsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendItemResponse ExchangeServicePortType.SendItem(SendItemRequest request) {
            return base.Channel.SendItem(request);
        }
        
        public ServerVersionInfo SendItem(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SendItemType SendItem1, out SendItemResponseType SendItemResponse1) {
            SendItemRequest inValue = new SendItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SendItem = SendItem1;
            SendItemResponse retVal = ((ExchangeServicePortType)(this)).SendItem(inValue);
            SendItemResponse1 = retVal.SendItemResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SendItemResponse> ExchangeServicePortType.SendItemAsync(SendItemRequest request) {
            return base.Channel.SendItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<SendItemResponse> SendItemAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, SendItemType SendItem) {
            SendItemRequest inValue = new SendItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.SendItem = SendItem;
            return ((ExchangeServicePortType)(this)).SendItemAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MoveItemResponse ExchangeServicePortType.MoveItem(MoveItemRequest request) {
            return base.Channel.MoveItem(request);
        }
        
        public ServerVersionInfo MoveItem(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, MoveItemType MoveItem1, out MoveItemResponseType MoveItemResponse1) {
            MoveItemRequest inValue = new MoveItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MoveItem = MoveItem1;
            MoveItemResponse retVal = ((ExchangeServicePortType)(this)).MoveItem(inValue);
            MoveItemResponse1 = retVal.MoveItemResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MoveItemResponse> ExchangeServicePortType.MoveItemAsync(MoveItemRequest request) {
            return base.Channel.MoveItemAsync(request);
        }
        
        public System.Threading.Tasks.Task<MoveItemResponse> MoveItemAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, MoveItemType MoveItem) {
            MoveItemRequest inValue = new MoveItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MoveItem = MoveItem;
            return ((ExchangeServicePortType)(this)).MoveItemAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CopyItemResponse ExchangeServicePortType.CopyItem(CopyItemRequest request) {
            return base.Channel.CopyItem(request);
        }
        
        public ServerVersionInfo CopyItem(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, CopyItemType CopyItem1, out CopyItemResponseType CopyItemResponse1) {
            CopyItemRequest inValue = new CopyItemRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.CopyItem = CopyItem1;
            CopyItemResponse retVal = ((ExchangeServicePortType)(this)).CopyItem(inValue);
            CopyItemResponse1 = retVal.CopyItemResponse1;
            return retVal.ServerVersionInfo;
        }
    }
}
