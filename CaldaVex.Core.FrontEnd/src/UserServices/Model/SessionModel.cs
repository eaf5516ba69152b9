namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Collections.Generic;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
    using CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Contacts;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
    using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;
    using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
    using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Profile;
    using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

    /// <summary>
    /// The model of one user services session. It holds the models the session factory built and
    /// derives from the conversations the models that follow them: the filter messages, the unread
    /// counts of conversations and filters, the hashtags, the message summaries and the composing
    /// states. Disposing the session model disposes every model it holds, the derived ones first.
    /// </summary>
    internal sealed class SessionModel : ISessionModel
    {
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Session Model");
        private readonly FilterMessagesModelCollection filterMessages;
        private readonly FilterUnreadCountModelCollection filterUnreadCounts;
        private readonly HashtagModelCollection hashtags;
        private readonly ConversationUnreadCountModelCollection conversationUnreadCounts;
        private readonly ConversationMessageSummaryModelCollection conversationMessageSummaries;
        private IDevicePushToken devicePushToken;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionModel"/> class.
        /// </summary>
        public SessionModel(
            string sessionId,
            string fileDownloadSessionId,
            DateTimeOffset createdAt,
            SupportedModalities supportedModalities,
            IShimmableConnector connector,
            ICapabilities connectorCapabilities,
            IDeviceIdentifier deviceIdentifier,
            IDevicePushToken devicePushToken,
            ISessionStateModel sessionStateModel,
            IFavoritesModel favoritesModel,
            IGroupModelCollection groupsModel,
            IContactsModel contactsModel,
            IGroupParticipantsModelCollection groupParticipantsModelCollection,
            IUserModelCollection userModelCollection,
            IFilterSettingsModelCollection filterSettingsModelCollection,
            IClientPreferencesModel clientPreferencesModel,
            IPreferencesModel notificationPreferencesModel,
            IWellKnownFiltersProvider wellKnownFiltersProvider,
            IUniqueIdProvider uniqueIdProvider,
            IMessageSnippetGenerator messageSnippetGenerator,
            IMessageSnippetGenerator fullTextMessageSnippetGenerator,
            IPreferencesPersistenceManager preferencesPersistenceManager,
            IDesktopContactsModel desktopContactsModel,
            IDesktopGroupsModel desktopGroupsModel,
            IConversationMessagesModelCollection conversationMessagesModelCollection,
            IMultipartyChatModelCollection multipartyChatModelCollection,
            IInboundMessageTransformerFactory inboundMessageTransformerFactory,
            IComparer<ConversationMessageItem> conversationMessageItemComparer,
            IChatTypeResolver chatTypeResolver,
            IMultipartyChatParticipantsModelCollection multipartyChatParticipantsModelCollection,
            ICallModelCollection callModelCollection,
            IPrivateChatStateModelCollection privateChatStateModelCollection,
            ISessionConfigurationModel sessionConfigurationModel,
            IFoldersModel foldersModel,
            IGroupAliasModelCollection groupAliasModelCollection)
        {
            AssertionHelper.NotNullOrEmpty(sessionId, nameof(sessionId));
            AssertionHelper.NotNull(fileDownloadSessionId, nameof(fileDownloadSessionId));
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(connectorCapabilities, nameof(connectorCapabilities));
            AssertionHelper.NotNull(deviceIdentifier, nameof(deviceIdentifier));
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(favoritesModel, nameof(favoritesModel));
            AssertionHelper.NotNull(groupsModel, nameof(groupsModel));
            AssertionHelper.NotNull(contactsModel, nameof(contactsModel));
            AssertionHelper.NotNull(groupParticipantsModelCollection, nameof(groupParticipantsModelCollection));
            AssertionHelper.NotNull(userModelCollection, nameof(userModelCollection));
            AssertionHelper.NotNull(filterSettingsModelCollection, nameof(filterSettingsModelCollection));
            AssertionHelper.NotNull(clientPreferencesModel, nameof(clientPreferencesModel));
            AssertionHelper.NotNull(notificationPreferencesModel, nameof(notificationPreferencesModel));
            AssertionHelper.NotNull(messageSnippetGenerator, nameof(messageSnippetGenerator));
            AssertionHelper.NotNull(desktopContactsModel, nameof(desktopContactsModel));
            AssertionHelper.NotNull(desktopGroupsModel, nameof(desktopGroupsModel));
            AssertionHelper.NotNull(conversationMessagesModelCollection, nameof(conversationMessagesModelCollection));
            AssertionHelper.NotNull(multipartyChatModelCollection, nameof(multipartyChatModelCollection));
            AssertionHelper.NotNull(multipartyChatParticipantsModelCollection, nameof(multipartyChatParticipantsModelCollection));
            AssertionHelper.NotNull(callModelCollection, nameof(callModelCollection));
            AssertionHelper.NotNull(privateChatStateModelCollection, nameof(privateChatStateModelCollection));
            AssertionHelper.NotNull(sessionConfigurationModel, nameof(sessionConfigurationModel));
            AssertionHelper.NotNull(foldersModel, nameof(foldersModel));
            AssertionHelper.NotNull(groupAliasModelCollection, nameof(groupAliasModelCollection));

            SessionId = sessionId;
            FileDownloadSessionId = fileDownloadSessionId;
            CreatedAt = createdAt;
            SupportedModalities = supportedModalities;
            DeviceIdentifier = deviceIdentifier;
            this.devicePushToken = devicePushToken;
            SessionState = sessionStateModel;
            SessionCapabilities = new SessionCapabilities(sessionStateModel, connector, connectorCapabilities, supportedModalities);
            Favorites = favoritesModel;
            Groups = groupsModel;
            Contacts = contactsModel;
            GroupParticipants = groupParticipantsModelCollection;
            Users = userModelCollection;
            FilterSettings = filterSettingsModelCollection;
            ClientPreferences = clientPreferencesModel;
            NotificationPreferences = notificationPreferencesModel;
            DesktopContacts = desktopContactsModel;
            DesktopGroups = desktopGroupsModel;
            ConversationMessages = conversationMessagesModelCollection;
            MultipartyChats = multipartyChatModelCollection;
            MultipartyChatParticipants = multipartyChatParticipantsModelCollection;
            Calls = callModelCollection;
            PrivateChatStates = privateChatStateModelCollection;
            SessionConfigurationModel = sessionConfigurationModel;
            Folders = foldersModel;
            GroupAliases = groupAliasModelCollection;
            PendingResponses = new Queue<IPersistentResponse>();

            // The models below follow the conversations and filters, so they are built last.
            this.filterMessages = new FilterMessagesModelCollection(filterSettingsModelCollection, conversationMessagesModelCollection, SessionModelConstants.MaxMessagesPerConversation);
            this.conversationUnreadCounts = new ConversationUnreadCountModelCollection(conversationMessagesModelCollection, sessionStateModel, filterSettingsModelCollection);
            this.filterUnreadCounts = new FilterUnreadCountModelCollection(this.filterMessages, sessionStateModel);
            this.hashtags = new HashtagModelCollection(conversationMessagesModelCollection, new HashtagInspector());
            this.conversationMessageSummaries = new ConversationMessageSummaryModelCollection(conversationMessagesModelCollection, this.filterMessages, new ConversationMessageSummaryModelFactory(messageSnippetGenerator));
            ConversationComposingStates = new ConversationComposingStateModelCollection(connector, new ConversationComposingStateModelFactory(), conversationMessagesModelCollection);
        }

        /// <inheritdoc />
        public event EventHandler<DevicePushTokenChangedEventArgs> DevicePushTokenChanged;

        public ISessionStateModel SessionState { get; }

        public ISessionCapabilities SessionCapabilities { get; }

        public IFavoritesModel Favorites { get; }

        public IClientPreferencesModel ClientPreferences { get; }

        public IContactsModel Contacts { get; }

        public IConversationMessagesModelCollection ConversationMessages { get; }

        public IConversationUnreadCountModelCollection ConversationUnreadCounts => this.conversationUnreadCounts;

        public IDesktopContactsModel DesktopContacts { get; }

        public IDesktopGroupsModel DesktopGroups { get; }

        public IDeviceIdentifier DeviceIdentifier { get; }

        /// <summary>
        /// Gets or sets the push token of the device; a change raises DevicePushTokenChanged with the
        /// old and the new token.
        /// </summary>
        public IDevicePushToken DevicePushToken
        {
            get
            {
                return this.devicePushToken;
            }

            set
            {
                var oldPushToken = this.devicePushToken;
                if (Equals(oldPushToken, value))
                {
                    return;
                }

                this.devicePushToken = value;
                Logger.Verbose("Device push token of session '{0}' changed from '{1}' to '{2}'.", SessionId, oldPushToken, value);
                this.SafeRaise(ref this.DevicePushTokenChanged, new DevicePushTokenChangedEventArgs(value, oldPushToken));
            }
        }

        public string FileDownloadSessionId { get; }

        public IFilterSettingsModelCollection FilterSettings { get; }

        public IModelCollection<IFilterMessagesModel> FilterMessages => this.filterMessages;

        public IModelCollection<IUnreadCountModel> FilterUnreadCounts => this.filterUnreadCounts;

        public IGroupModelCollection Groups { get; }

        public IGroupParticipantsModelCollection GroupParticipants { get; }

        public IModelCollection<IHashtagModel> Hashtags => this.hashtags;

        public IMultipartyChatModelCollection MultipartyChats { get; }

        public IMultipartyChatParticipantsModelCollection MultipartyChatParticipants { get; }

        public IPreferencesModel NotificationPreferences { get; }

        public Queue<IPersistentResponse> PendingResponses { get; }

        public IPrivateChatStateModelCollection PrivateChatStates { get; }

        public string SessionId { get; }

        public DateTimeOffset CreatedAt { get; }

        public SupportedModalities SupportedModalities { get; }

        public IUserModelCollection Users { get; }

        public IConversationMessageSummaryModelCollection ConversationMessageSummaries => this.conversationMessageSummaries;

        public ConversationComposingStateModelCollection ConversationComposingStates { get; }

        public ICallModelCollection Calls { get; }

        public ISessionConfigurationModel SessionConfigurationModel { get; }

        public IFoldersModel Folders { get; }

        public IGroupAliasModelCollection GroupAliases { get; }

        /// <summary>
        /// Disposes every model held, the derived models first.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            ConversationComposingStates.Dispose();
            this.conversationMessageSummaries.Dispose();
            this.hashtags.Dispose();
            this.filterUnreadCounts.Dispose();
            this.conversationUnreadCounts.Dispose();
            this.filterMessages.Dispose();
            GroupAliases.Dispose();
            Folders.Dispose();
            SessionConfigurationModel.Dispose();
            Calls.Dispose();
            MultipartyChatParticipants.Dispose();
            MultipartyChats.Dispose();
            PrivateChatStates.Dispose();
            ConversationMessages.Dispose();
            DesktopGroups.Dispose();
            DesktopContacts.Dispose();
            NotificationPreferences.Dispose();
            FilterSettings.Dispose();
            GroupParticipants.Dispose();
            Groups.Dispose();
            Users.Dispose();
            Favorites.Dispose();
            SessionState.Dispose();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Session Model: Session ID='{SessionId}']";
        }
    }
}
