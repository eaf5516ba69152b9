namespace CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference {
    public partial class ExchangeServicePortTypeClient : System.ServiceModel.ClientBase<ExchangeServicePortType>, ExchangeServicePortType {
        
        public ServerVersionInfo ApplyConversationAction(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, ApplyConversationActionType ApplyConversationAction1, out ApplyConversationActionResponseType ApplyConversationActionResponse1) {
            ApplyConversationActionRequest inValue = new ApplyConversationActionRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.ApplyConversationAction = ApplyConversationAction1;
            ApplyConversationActionResponse retVal = ((ExchangeServicePortType)(this)).ApplyConversationAction(inValue);
            ApplyConversationActionResponse1 = retVal.ApplyConversationActionResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ApplyConversationActionResponse> ExchangeServicePortType.ApplyConversationActionAsync(ApplyConversationActionRequest request) {
            return base.Channel.ApplyConversationActionAsync(request);
        }
        
        public System.Threading.Tasks.Task<ApplyConversationActionResponse> ApplyConversationActionAsync(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, ApplyConversationActionType ApplyConversationAction) {
            ApplyConversationActionRequest inValue = new ApplyConversationActionRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.ApplyConversationAction = ApplyConversationAction;
            return ((ExchangeServicePortType)(this)).ApplyConversationActionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetConversationItemsResponse ExchangeServicePortType.GetConversationItems(GetConversationItemsRequest request) {
            return base.Channel.GetConversationItems(request);
        }
        
        public ServerVersionInfo GetConversationItems(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, GetConversationItemsType GetConversationItems1, out GetConversationItemsResponseType GetConversationItemsResponse1) {
            GetConversationItemsRequest inValue = new GetConversationItemsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.GetConversationItems = GetConversationItems1;
            GetConversationItemsResponse retVal = ((ExchangeServicePortType)(this)).GetConversationItems(inValue);
            GetConversationItemsResponse1 = retVal.GetConversationItemsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetConversationItemsResponse> ExchangeServicePortType.GetConversationItemsAsync(GetConversationItemsRequest request) {
            return base.Channel.GetConversationItemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetConversationItemsResponse> GetConversationItemsAsync(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, GetConversationItemsType GetConversationItems) {
            GetConversationItemsRequest inValue = new GetConversationItemsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.GetConversationItems = GetConversationItems;
            return ((ExchangeServicePortType)(this)).GetConversationItemsAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FindPeopleResponse ExchangeServicePortType.FindPeople(FindPeopleRequest request) {
            return base.Channel.FindPeople(request);
        }
        
        public ServerVersionInfo FindPeople(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, FindPeopleType FindPeople1, out FindPeopleResponseMessageType FindPeopleResponse1) {
            FindPeopleRequest inValue = new FindPeopleRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.FindPeople = FindPeople1;
            FindPeopleResponse retVal = ((ExchangeServicePortType)(this)).FindPeople(inValue);
            FindPeopleResponse1 = retVal.FindPeopleResponse1;
            return retVal.ServerVersionInfo;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<FindPeopleResponse> ExchangeServicePortType.FindPeopleAsync(FindPeopleRequest request) {
            return base.Channel.FindPeopleAsync(request);
        }
        
        public System.Threading.Tasks.Task<FindPeopleResponse> FindPeopleAsync(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, FindPeopleType FindPeople) {
            FindPeopleRequest inValue = new FindPeopleRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.FindPeople = FindPeople;
            return ((ExchangeServicePortType)(this)).FindPeopleAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPersonaResponse ExchangeServicePortType.GetPersona(GetPersonaRequest request) {
            return base.Channel.GetPersona(request);
        }
        
        public ServerVersionInfo GetPersona(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, GetPersonaType GetPersona1, out GetPersonaResponseMessageType GetPersonaResponseMessage) {
            GetPersonaRequest inValue = new GetPersonaRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.GetPersona = GetPersona1;
            GetPersonaResponse retVal = ((ExchangeServicePortType)(this)).GetPersona(inValue);
            GetPersonaResponseMessage = retVal.GetPersonaResponseMessage;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPersonaResponse> ExchangeServicePortType.GetPersonaAsync(GetPersonaRequest request) {
            return base.Channel.GetPersonaAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPersonaResponse> GetPersonaAsync(RequestServerVersion RequestServerVersion, ExchangeImpersonationType ExchangeImpersonation, GetPersonaType GetPersona) {
            GetPersonaRequest inValue = new GetPersonaRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.GetPersona = GetPersona;
            return ((ExchangeServicePortType)(this)).GetPersonaAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetInboxRulesResponse ExchangeServicePortType.GetInboxRules(GetInboxRulesRequest request) {
            return base.Channel.GetInboxRules(request);
        }
        
        public ServerVersionInfo GetInboxRules(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, GetInboxRulesRequestType GetInboxRules1, out GetInboxRulesResponseType GetInboxRulesResponse1) {
            GetInboxRulesRequest inValue = new GetInboxRulesRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.GetInboxRules = GetInboxRules1;
            GetInboxRulesResponse retVal = ((ExchangeServicePortType)(this)).GetInboxRules(inValue);
            GetInboxRulesResponse1 = retVal.GetInboxRulesResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetInboxRulesResponse> ExchangeServicePortType.GetInboxRulesAsync(GetInboxRulesRequest request) {
            return base.Channel.GetInboxRulesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetInboxRulesResponse> GetInboxRulesAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, GetInboxRulesRequestType GetInboxRules) {
            GetInboxRulesRequest inValue = new GetInboxRulesRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.GetInboxRules = GetInboxRules;
            return ((ExchangeServicePortType)(this)).GetInboxRulesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateInboxRulesResponse ExchangeServicePortType.UpdateInboxRules(UpdateInboxRulesRequest request) {
            return base.Channel.UpdateInboxRules(request);
        }
        
        public ServerVersionInfo UpdateInboxRules(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, UpdateInboxRulesRequestType UpdateInboxRules1, out UpdateInboxRulesResponseType UpdateInboxRulesResponse1) {
            UpdateInboxRulesRequest inValue = new UpdateInboxRulesRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.UpdateInboxRules = UpdateInboxRules1;
            UpdateInboxRulesResponse retVal = ((ExchangeServicePortType)(this)).UpdateInboxRules(inValue);
            UpdateInboxRulesResponse1 = retVal.UpdateInboxRulesResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateInboxRulesResponse> ExchangeServicePortType.UpdateInboxRulesAsync(UpdateInboxRulesRequest request) {
            return base.Channel.UpdateInboxRulesAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateInboxRulesResponse> UpdateInboxRulesAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, TimeZoneContextType TimeZoneContext, UpdateInboxRulesRequestType UpdateInboxRules) {
            UpdateInboxRulesRequest inValue = new UpdateInboxRulesRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.TimeZoneContext = TimeZoneContext;
            inValue.UpdateInboxRules = UpdateInboxRules;
            return ((ExchangeServicePortType)(this)).UpdateInboxRulesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPasswordExpirationDateResponse ExchangeServicePortType.GetPasswordExpirationDate(GetPasswordExpirationDateRequest request) {
            return base.Channel.GetPasswordExpirationDate(request);
        }
        
        public ServerVersionInfo GetPasswordExpirationDate(MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetPasswordExpirationDateType GetPasswordExpirationDate1, out GetPasswordExpirationDateResponseMessageType GetPasswordExpirationDateResponse1) {
            GetPasswordExpirationDateRequest inValue = new GetPasswordExpirationDateRequest();
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetPasswordExpirationDate = GetPasswordExpirationDate1;
            GetPasswordExpirationDateResponse retVal = ((ExchangeServicePortType)(this)).GetPasswordExpirationDate(inValue);
            GetPasswordExpirationDateResponse1 = retVal.GetPasswordExpirationDateResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPasswordExpirationDateResponse> ExchangeServicePortType.GetPasswordExpirationDateAsync(GetPasswordExpirationDateRequest request) {
            return base.Channel.GetPasswordExpirationDateAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPasswordExpirationDateResponse> GetPasswordExpirationDateAsync(MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, GetPasswordExpirationDateType GetPasswordExpirationDate) {
            GetPasswordExpirationDateRequest inValue = new GetPasswordExpirationDateRequest();
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.GetPasswordExpirationDate = GetPasswordExpirationDate;
            return ((ExchangeServicePortType)(this)).GetPasswordExpirationDateAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSearchableMailboxesResponse ExchangeServicePortType.GetSearchableMailboxes(GetSearchableMailboxesRequest request) {
            return base.Channel.GetSearchableMailboxes(request);
        }
        
        public ServerVersionInfo GetSearchableMailboxes(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetSearchableMailboxesType GetSearchableMailboxes1, out GetSearchableMailboxesResponseMessageType GetSearchableMailboxesResponse1) {
            GetSearchableMailboxesRequest inValue = new GetSearchableMailboxesRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetSearchableMailboxes = GetSearchableMailboxes1;
            GetSearchableMailboxesResponse retVal = ((ExchangeServicePortType)(this)).GetSearchableMailboxes(inValue);
            GetSearchableMailboxesResponse1 = retVal.GetSearchableMailboxesResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSearchableMailboxesResponse> ExchangeServicePortType.GetSearchableMailboxesAsync(GetSearchableMailboxesRequest request) {
            return base.Channel.GetSearchableMailboxesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetSearchableMailboxesResponse> GetSearchableMailboxesAsync(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetSearchableMailboxesType GetSearchableMailboxes) {
            GetSearchableMailboxesRequest inValue = new GetSearchableMailboxesRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetSearchableMailboxes = GetSearchableMailboxes;
            return ((ExchangeServicePortType)(this)).GetSearchableMailboxesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchMailboxesResponse ExchangeServicePortType.SearchMailboxes(SearchMailboxesRequest request) {
            return base.Channel.SearchMailboxes(request);
        }
        
        public ServerVersionInfo SearchMailboxes(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, SearchMailboxesType SearchMailboxes1, out SearchMailboxesResponseType SearchMailboxesResponse1) {
            SearchMailboxesRequest inValue = new SearchMailboxesRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.SearchMailboxes = SearchMailboxes1;
            SearchMailboxesResponse retVal = ((ExchangeServicePortType)(this)).SearchMailboxes(inValue);
            SearchMailboxesResponse1 = retVal.SearchMailboxesResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchMailboxesResponse> ExchangeServicePortType.SearchMailboxesAsync(SearchMailboxesRequest request) {
            return base.Channel.SearchMailboxesAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchMailboxesResponse> SearchMailboxesAsync(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, SearchMailboxesType SearchMailboxes) {
            SearchMailboxesRequest inValue = new SearchMailboxesRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.SearchMailboxes = SearchMailboxes;
            return ((ExchangeServicePortType)(this)).SearchMailboxesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDiscoverySearchConfigurationResponse ExchangeServicePortType.GetDiscoverySearchConfiguration(GetDiscoverySearchConfigurationRequest request) {
            return base.Channel.GetDiscoverySearchConfiguration(request);
        }
        
        public ServerVersionInfo GetDiscoverySearchConfiguration(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetDiscoverySearchConfigurationType GetDiscoverySearchConfiguration1, out GetDiscoverySearchConfigurationResponseMessageType GetDiscoverySearchConfigurationResponse1) {
            GetDiscoverySearchConfigurationRequest inValue = new GetDiscoverySearchConfigurationRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetDiscoverySearchConfiguration = GetDiscoverySearchConfiguration1;
            GetDiscoverySearchConfigurationResponse retVal = ((ExchangeServicePortType)(this)).GetDiscoverySearchConfiguration(inValue);
            GetDiscoverySearchConfigurationResponse1 = retVal.GetDiscoverySearchConfigurationResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDiscoverySearchConfigurationResponse> ExchangeServicePortType.GetDiscoverySearchConfigurationAsync(GetDiscoverySearchConfigurationRequest request) {
            return base.Channel.GetDiscoverySearchConfigurationAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDiscoverySearchConfigurationResponse> GetDiscoverySearchConfigurationAsync(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetDiscoverySearchConfigurationType GetDiscoverySearchConfiguration) {
            GetDiscoverySearchConfigurationRequest inValue = new GetDiscoverySearchConfigurationRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetDiscoverySearchConfiguration = GetDiscoverySearchConfiguration;
            return ((ExchangeServicePortType)(this)).GetDiscoverySearchConfigurationAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHoldOnMailboxesResponse ExchangeServicePortType.GetHoldOnMailboxes(GetHoldOnMailboxesRequest request) {
            return base.Channel.GetHoldOnMailboxes(request);
        }
        
        public ServerVersionInfo GetHoldOnMailboxes(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetHoldOnMailboxesType GetHoldOnMailboxes1, out GetHoldOnMailboxesResponseMessageType GetHoldOnMailboxesResponse1) {
            GetHoldOnMailboxesRequest inValue = new GetHoldOnMailboxesRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetHoldOnMailboxes = GetHoldOnMailboxes1;
            GetHoldOnMailboxesResponse retVal = ((ExchangeServicePortType)(this)).GetHoldOnMailboxes(inValue);
            GetHoldOnMailboxesResponse1 = retVal.GetHoldOnMailboxesResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetHoldOnMailboxesResponse> ExchangeServicePortType.GetHoldOnMailboxesAsync(GetHoldOnMailboxesRequest request) {
            return base.Channel.GetHoldOnMailboxesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetHoldOnMailboxesResponse> GetHoldOnMailboxesAsync(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetHoldOnMailboxesType GetHoldOnMailboxes) {
            GetHoldOnMailboxesRequest inValue = new GetHoldOnMailboxesRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetHoldOnMailboxes = GetHoldOnMailboxes;
            return ((ExchangeServicePortType)(this)).GetHoldOnMailboxesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetHoldOnMailboxesResponse ExchangeServicePortType.SetHoldOnMailboxes(SetHoldOnMailboxesRequest request) {
            return base.Channel.SetHoldOnMailboxes(request);
        }
        
        public ServerVersionInfo SetHoldOnMailboxes(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, SetHoldOnMailboxesType SetHoldOnMailboxes1, out SetHoldOnMailboxesResponseMessageType SetHoldOnMailboxesResponse1) {
            SetHoldOnMailboxesRequest inValue = new SetHoldOnMailboxesRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.SetHoldOnMailboxes = SetHoldOnMailboxes1;
            SetHoldOnMailboxesResponse retVal = ((ExchangeServicePortType)(this)).SetHoldOnMailboxes(inValue);
            SetHoldOnMailboxesResponse1 = retVal.SetHoldOnMailboxesResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetHoldOnMailboxesResponse> ExchangeServicePortType.SetHoldOnMailboxesAsync(SetHoldOnMailboxesRequest request) {
            return base.Channel.SetHoldOnMailboxesAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetHoldOnMailboxesResponse> SetHoldOnMailboxesAsync(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, SetHoldOnMailboxesType SetHoldOnMailboxes) {
            SetHoldOnMailboxesRequest inValue = new SetHoldOnMailboxesRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.SetHoldOnMailboxes = SetHoldOnMailboxes;
            return ((ExchangeServicePortType)(this)).SetHoldOnMailboxesAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetNonIndexableItemStatisticsResponse ExchangeServicePortType.GetNonIndexableItemStatistics(GetNonIndexableItemStatisticsRequest request) {
            return base.Channel.GetNonIndexableItemStatistics(request);
        }
        
        public ServerVersionInfo GetNonIndexableItemStatistics(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetNonIndexableItemStatisticsType GetNonIndexableItemStatistics1, out GetNonIndexableItemStatisticsResponseMessageType GetNonIndexableItemStatisticsResponse1) {
            GetNonIndexableItemStatisticsRequest inValue = new GetNonIndexableItemStatisticsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetNonIndexableItemStatistics = GetNonIndexableItemStatistics1;
            GetNonIndexableItemStatisticsResponse retVal = ((ExchangeServicePortType)(this)).GetNonIndexableItemStatistics(inValue);
            GetNonIndexableItemStatisticsResponse1 = retVal.GetNonIndexableItemStatisticsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonIndexableItemStatisticsResponse> ExchangeServicePortType.GetNonIndexableItemStatisticsAsync(GetNonIndexableItemStatisticsRequest request) {
            return base.Channel.GetNonIndexableItemStatisticsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetNonIndexableItemStatisticsResponse> GetNonIndexableItemStatisticsAsync(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetNonIndexableItemStatisticsType GetNonIndexableItemStatistics) {
            GetNonIndexableItemStatisticsRequest inValue = new GetNonIndexableItemStatisticsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetNonIndexableItemStatistics = GetNonIndexableItemStatistics;
            return ((ExchangeServicePortType)(this)).GetNonIndexableItemStatisticsAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetNonIndexableItemDetailsResponse ExchangeServicePortType.GetNonIndexableItemDetails(GetNonIndexableItemDetailsRequest request) {
            return base.Channel.GetNonIndexableItemDetails(request);
        }
        
        public ServerVersionInfo GetNonIndexableItemDetails(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetNonIndexableItemDetailsType GetNonIndexableItemDetails1, out GetNonIndexableItemDetailsResponseMessageType GetNonIndexableItemDetailsResponse1) {
            GetNonIndexableItemDetailsRequest inValue = new GetNonIndexableItemDetailsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetNonIndexableItemDetails = GetNonIndexableItemDetails1;
            GetNonIndexableItemDetailsResponse retVal = ((ExchangeServicePortType)(this)).GetNonIndexableItemDetails(inValue);
            GetNonIndexableItemDetailsResponse1 = retVal.GetNonIndexableItemDetailsResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetNonIndexableItemDetailsResponse> ExchangeServicePortType.GetNonIndexableItemDetailsAsync(GetNonIndexableItemDetailsRequest request) {
            return base.Channel.GetNonIndexableItemDetailsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetNonIndexableItemDetailsResponse> GetNonIndexableItemDetailsAsync(RequestServerVersion RequestServerVersion, ManagementRoleType ManagementRole, GetNonIndexableItemDetailsType GetNonIndexableItemDetails) {
            GetNonIndexableItemDetailsRequest inValue = new GetNonIndexableItemDetailsRequest();
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.ManagementRole = ManagementRole;
            inValue.GetNonIndexableItemDetails = GetNonIndexableItemDetails;
            return ((ExchangeServicePortType)(this)).GetNonIndexableItemDetailsAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MarkAllItemsAsReadResponse ExchangeServicePortType.MarkAllItemsAsRead(MarkAllItemsAsReadRequest request) {
            return base.Channel.MarkAllItemsAsRead(request);
        }
        
        public ServerVersionInfo MarkAllItemsAsRead(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, MarkAllItemsAsReadType MarkAllItemsAsRead1, out MarkAllItemsAsReadResponseType MarkAllItemsAsReadResponse1) {
            MarkAllItemsAsReadRequest inValue = new MarkAllItemsAsReadRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MarkAllItemsAsRead = MarkAllItemsAsRead1;
            MarkAllItemsAsReadResponse retVal = ((ExchangeServicePortType)(this)).MarkAllItemsAsRead(inValue);
            MarkAllItemsAsReadResponse1 = retVal.MarkAllItemsAsReadResponse1;
            return retVal.ServerVersionInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MarkAllItemsAsReadResponse> ExchangeServicePortType.MarkAllItemsAsReadAsync(MarkAllItemsAsReadRequest request) {
            return base.Channel.MarkAllItemsAsReadAsync(request);
        }
        
        public System.Threading.Tasks.Task<MarkAllItemsAsReadResponse> MarkAllItemsAsReadAsync(ExchangeImpersonationType ExchangeImpersonation, MailboxCultureType MailboxCulture, RequestServerVersion RequestServerVersion, MarkAllItemsAsReadType MarkAllItemsAsRead) {
            MarkAllItemsAsReadRequest inValue = new MarkAllItemsAsReadRequest();
            inValue.ExchangeImpersonation = ExchangeImpersonation;
            inValue.MailboxCulture = MailboxCulture;
            inValue.RequestServerVersion = RequestServerVersion;
            inValue.MarkAllItemsAsRead = MarkAllItemsAsRead;
            return ((ExchangeServicePortType)(this)).MarkAllItemsAsReadAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MarkAsJunkResponse ExchangeServicePortType.MarkAsJunk(MarkAsJunkRequest request) {
            return base.Channel.MarkAsJunk(request);
        }
    }
}
