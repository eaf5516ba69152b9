using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Contacts;
using CaldaVex.Core.Ucma.Conversations;
using CaldaVex.Core.Ucma.Conversations.Archiving;
using CaldaVex.Core.Ucma.Conversations.Multiparty;
using CaldaVex.Core.Ucma.Conversations.Private;
using CaldaVex.Core.Ucma.GroupMessaging;
using CaldaVex.Core.Ucma.GroupMessaging.FileTransfer;
using CaldaVex.Core.Ucma.Preferences;
using CaldaVex.Core.Ucma.Preferences.Invitations;
using CaldaVex.Core.Ucma.Presence;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.UserPhotos;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Runtime
{
	/// <summary>
	/// Connector to an Microsoft Unified Communications (UCMA) server.
	/// </summary>
	/// <typeparam name="TLocalEndpoint">The type of local endpoint.</typeparam>
	/// <typeparam name="TGroupChatEndpoint">The type of group chat endpoint.</typeparam>
	internal sealed class UcmaConnector<TLocalEndpoint, TGroupChatEndpoint> : IUcmaConnector<TLocalEndpoint, TGroupChatEndpoint>
		where TLocalEndpoint : class
		where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
    {
	    private readonly DisposalFlag disposalFlag = new DisposalFlag("UCMA Connector");

	    private readonly ISessionManager sessionManager;
	    private readonly IMessageLengthLimitManager messageLengthLimitManager;
	    private readonly IEndpointResolver<TLocalEndpoint> localEndpointResolver;
	    private readonly IEndpointResolver<TGroupChatEndpoint> groupChatEndpointResolver;
	    private readonly IEndpointResolver<IGroupChatEndpointCollection<TGroupChatEndpoint>> groupChatEndpointCollectionResolver;
	    private readonly IDependencyResolver<string> localUserResolver;
	    private readonly IPrivateConversationAggregateManager privateConversationAggregateManager;
	    private readonly IGroupManager groupManager;
	    private readonly IRemotePresenceManager remotePresenceManager;
	    private readonly ILocalPresenceManager localPresenceManager;
	    private readonly ILocalPresenceCategoryObserver localPresenceCategoryObserver;
	    private readonly ILocalPresenceObserver localPresenceObserver;
	    private readonly IPreferredEndpointManager preferredEndpointManager;
	    private readonly ISubscriberNotificationManager subscriberNotificationManager;
	    private readonly IUserSearchManager userSearchManager;
	    private readonly IGroupSearchManager groupSearchManager;
	    private readonly IEventRaisingQueue eventRaisingQueue;
	    private readonly IFileManager groupFileManager;
	    private readonly IPreferencesManager preferencesManager;
	    private readonly IGroupHistorySearchManager groupHistorySearchManager;
	    private readonly IMultipartyConversationManager multipartyConversationManager;
	    private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
	    private readonly IServerTimeOffsetHelper serverTimeOffsetHelper;
	    private readonly IFilterIdHelper filterIdHelper;
	    private readonly IMessageIdSerializer messageIdSerializer;
	    private readonly IFileIdSerializer fileIdSerializer;
	    private readonly IOrderingIdProvider messageOrderingIdProvider;
	    private readonly IConversationArchiverTrashCan conversationArchiverTrashCan;
	    private readonly IPhotoIdSerializer photoIdSerializer;
	    private readonly IUserPhotoTransferManager userPhotoTransferManager;
	    private readonly IIceServersTokenRefresher iceServersTokenRefresher;
	    private readonly IGroupPoolAffinityManager groupPoolAffinityManager;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public UcmaConnector(ISessionManager sessionManager,
                             IMessageLengthLimitManager messageLengthLimitManager,
                             IPrivateConversationAggregateManager privateConversationAggregateManager,
                             IGroupManager groupManager,
                             IRemotePresenceManager remotePresenceManager,
                             ILocalPresenceManager localPresenceManager,
                             ILocalPresenceCategoryObserver localPresenceCategoryObserver,
                             ILocalPresenceObserver localPresenceObserver,
                             IPreferredEndpointManager preferredEndpointManager,
                             ISubscriberNotificationManager subscriberNotificationManager,
                             IUserSearchManager userSearchManager,
                             IEndpointResolver<TLocalEndpoint> localEndpointResolver,
                             IEndpointResolver<TGroupChatEndpoint> groupChatEndpointResolver,
                             IEndpointResolver<IGroupChatEndpointCollection<TGroupChatEndpoint>> groupChatEndpointCollectionResolver,
                             IDependencyResolver<string> localUserResolver,
                             IServerTimeOffsetHelper serverTimeOffsetHelper,
                             IGroupSearchManager groupSearchManager,
                             IFileManager groupFileManager,
                             IPreferencesManager preferencesManager,
                             IGroupHistorySearchManager groupHistorySearchManager,
                             IMultipartyConversationManager multipartyConversationManager,
                             IEventRaisingQueue eventRaisingQueue,
                             ISimpleAsyncOperationBuffer asyncOperationBuffer,
                             SupportedModalities supportedModalities,
                             IFilterIdHelper filterIdHelper,
                             IMessageIdSerializer messageIdSerializer,
                             IOrderingIdProvider messageOrderingIdProvider,
                             IConversationArchiverTrashCan conversationArchiverTrashCan,
                             IFileIdSerializer fileIdSerializer,
                             IPhotoIdSerializer photoIdSerializer,
                             IUserPhotoTransferManager userPhotoTransferManager,
                             IIceServersTokenRefresher iceServersTokenRefresher,
                             IGroupPoolAffinityManager groupPoolAffinityManager)
        {
            AssertionHelper.NotNull(sessionManager, "sessionManager");
            AssertionHelper.NotNull(messageLengthLimitManager, "messageLengthLimitManager");
            AssertionHelper.NotNull(groupManager, "groupManager");
            AssertionHelper.NotNull(remotePresenceManager, "remotePresenceManager");
            AssertionHelper.NotNull(localPresenceManager, "localPresenceManager");
			AssertionHelper.NotNull(localPresenceCategoryObserver, "localPresenceCategoryObserver");
			AssertionHelper.NotNull(localPresenceObserver, "localPresenceObserver");
            AssertionHelper.NotNull(preferredEndpointManager, "preferredEndpointManager");
            AssertionHelper.NotNull(subscriberNotificationManager, "subscriberNotificationManager");
            AssertionHelper.NotNull(userSearchManager, "userSearchManager");
            AssertionHelper.NotNull(localEndpointResolver, "localEndpointResolver");
            AssertionHelper.NotNull(groupChatEndpointResolver, "groupChatEndpointResolver");
            AssertionHelper.NotNull(groupChatEndpointCollectionResolver, "groupChatEndpointCollectionResolver");
            AssertionHelper.NotNull(localUserResolver, "localUserResolver");
            AssertionHelper.NotNull(serverTimeOffsetHelper, "serverTimeOffsetHelper");
            AssertionHelper.NotNull(groupSearchManager, "groupSearchManager");
            AssertionHelper.NotNull(groupFileManager, "groupFileManager");
            AssertionHelper.NotNull(preferencesManager, "preferencesManager");
            AssertionHelper.NotNull(groupHistorySearchManager, "groupHistorySearchManager");
            AssertionHelper.NotNull(multipartyConversationManager, "multipartyConversationManager");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(eventRaisingQueue, "eventRaisingQueue");
            AssertionHelper.NotNull(filterIdHelper, "filterIdHelper");
            AssertionHelper.NotNull(messageIdSerializer, "messageIdSerializer");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
			AssertionHelper.NotNull(conversationArchiverTrashCan, "conversationArchiverTrashCan");
			AssertionHelper.NotNull(fileIdSerializer, "fileIdSerializer");
			AssertionHelper.NotNull(photoIdSerializer, "photoIdSerializer");
			AssertionHelper.NotNull(userPhotoTransferManager, "userPhotoTransferManager");
			AssertionHelper.NotNull(groupPoolAffinityManager, "groupPoolAffinityManager");

            this.sessionManager = sessionManager;
            this.messageLengthLimitManager = messageLengthLimitManager;
            this.privateConversationAggregateManager = privateConversationAggregateManager;
            this.groupManager = groupManager;
            this.remotePresenceManager = remotePresenceManager;
            this.localPresenceManager = localPresenceManager;
			this.localPresenceCategoryObserver = localPresenceCategoryObserver;
			this.localPresenceObserver = localPresenceObserver;
            this.preferredEndpointManager = preferredEndpointManager;
            this.subscriberNotificationManager = subscriberNotificationManager;
            this.serverTimeOffsetHelper = serverTimeOffsetHelper;
            this.userSearchManager = userSearchManager;
            this.groupSearchManager = groupSearchManager;
            this.localEndpointResolver = localEndpointResolver;
            this.groupChatEndpointResolver = groupChatEndpointResolver;
            this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
            this.localUserResolver = localUserResolver;
            this.groupFileManager = groupFileManager;
            this.preferencesManager = preferencesManager;
            this.groupHistorySearchManager = groupHistorySearchManager;
            this.multipartyConversationManager = multipartyConversationManager;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.eventRaisingQueue = eventRaisingQueue;
            SupportedModalities = supportedModalities;
            this.filterIdHelper = filterIdHelper;
            this.messageIdSerializer = messageIdSerializer;
            this.messageOrderingIdProvider = messageOrderingIdProvider;
			this.conversationArchiverTrashCan = conversationArchiverTrashCan;
			this.fileIdSerializer = fileIdSerializer;
			this.photoIdSerializer = photoIdSerializer;
			this.userPhotoTransferManager = userPhotoTransferManager;
			this.iceServersTokenRefresher = iceServersTokenRefresher;
			this.groupPoolAffinityManager = groupPoolAffinityManager;

            RegisterEventHandlers();
        }

        #region IUcmaConnector<TLocalEndpoint, TGroupChatEndpoint> Members

        #region Events

        /// <summary>
        /// Event raised when there is a change in state for an incoming chat request.
        /// </summary>
        public event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;

        /// <summary>
        /// Event raised when there is a change in the current composing state of an endpoint.
        /// </summary>
        public event EventHandler<ComposingStateChangedEventArgs> ComposingStateChanged;

        /// <summary>
        /// Event raised when a message is received.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Event raised when the properties of a group chat is changed.
        /// </summary>
        public event EventHandler<GroupPropertiesChangedEventArgs> GroupPropertiesChanged;

        /// <summary>
        /// Event raised when a participant joins or leaves a group chat.
        /// </summary>
        public event EventHandler<GroupParticipantChangedEventArgs> GroupParticipantsChanged;

        /// <summary>
        /// Event raised when a participant's privilege is changed.
        /// </summary>
        public event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged;

        /// <summary>
        /// Event raised when a group session is kicked off server (e.g., when moderator left the group session).
        /// </summary>
        public event EventHandler<GroupKickedEventArgs> GroupSessionKicked;

        /// <summary>
        /// Event raised when User's metadata has been received.
        /// </summary>
        public event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;

        /// <summary>
        /// Event raised when a subscribe request fails.
        /// </summary>
        public event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;

        /// <summary>
        /// Event raised when a contact is added.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded;

        /// <summary>
        /// Event raised when a contact is removed.
        /// </summary>
        public event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        /// <summary>
        /// Event raised when a group is added.
        /// </summary>
        public event EventHandler<GroupAddedEventArgs> GroupAdded;

        /// <summary>
        /// Event raised when a group is removed.
        /// </summary>
        public event EventHandler<GroupRemovedEventArgs> GroupRemoved;

        /// <summary>
        /// Event raised when a group is marked as read.
        /// </summary>
        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;

        /// <summary>
        /// Event raised when a filter is added.
        /// </summary>
        public event EventHandler<FilterAddedEventArgs> FilterAdded;

        /// <summary>
        /// Event raised when a filter is removed.
        /// </summary>
        public event EventHandler<FilterRemovedEventArgs> FilterRemoved;

        /// <summary>
        /// Event raised when a filter is updated.
        /// </summary>
        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated;

        /// <summary>
        /// Event raised when an invitation has been received.
        /// </summary>
        public event EventHandler<InvitationReceivedEventArgs> InvitationReceived;

        /// <summary>
        /// Event raised when an invitation is marked as read.
        /// </summary>
        public event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        /// <summary>
        /// Event raised when a disconnection occurs.
        /// </summary>
        public event EventHandler<DisconnectedEventArgs> Disconnected;

        /// <summary>
        /// Event raised when a subscriber notification has been received.
        /// </summary>
        public event EventHandler<SubscriberNotificationEventArgs> SubscriberNotificationReceived;

        /// <summary>
        /// Event raised when a multiparty chat has been joined.
        /// </summary>
        public event EventHandler<MultipartyChatJoinedEventArgs> MultipartyChatJoined;

        /// <summary>
        /// Event raised when a multiparty chat has ended.
        /// </summary>
        public event EventHandler<MultipartyChatEndedEventArgs> MultipartyChatEnded;

        /// <summary>
        /// Event raised when an invitation to a multiparty chat has been received.
        /// </summary>
        public event EventHandler<MultipartyChatInvitationReceivedEventArgs> MultipartyChatInvitationReceived;

        /// <summary>
        /// Event raised when a lobby has been entered while joining a multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatLobbyEnteredEventArgs> MultipartyChatLobbyEntered;

        /// <summary>
        /// Event raised when the local endpoint has been set as the active endpoint in the multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatEscalationStartedEventArgs> MultipartyChatEscalationStarted;

        /// <summary>
        /// Event raised when the active endpoint changed for Idle-int. and Rtc presence categories.
        /// </summary>
        public event EventHandler<ActiveEndpointChangedEventArgs> ActiveEndpointChanged;

        /// <summary>
        /// Event raised when the participants in the multiparty chat have changed.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantsChangedEventArgs> MultipartyChatParticipantsChanged;

        /// <summary>
        /// Event raised when a participant's advertised modalities have changed in the multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> MultipartyChatParticipantModalitiesChanged;

        /// <summary>
        /// Event raised when the active modalities of a multiparty chat have changed.
        /// </summary>
        public event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> MultipartyChatActiveModalitiesChanged;

        /// <summary>
        /// Event raised when an incoming call has been received.
        /// </summary>
        public event EventHandler<IncomingCallReceivedEventArgs> IncomingCallReceived;

        /// <summary>
        /// Event raised when a call has ended.
        /// </summary>
        public event EventHandler<CallEndedEventArgs> CallEnded;

        /// <summary>
        /// Event raised when a call answer has been received.
        /// </summary>
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        /// <summary>
        /// Event raised when a call offer has been received.
        /// </summary>
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        /// <summary>
        /// Event raised when the ICE servers configuration has changed.
        /// </summary>
        public event EventHandler<IceServersConfigurationChangedEventArgs> IceServersConfigurationChanged;

        /// <summary>
        /// Event raised when the permission for setting the user photo has changed.
        /// </summary>
        public event EventHandler<SetUserPhotoPermissionChangedEventArgs> SetUserPhotoPermissionChanged;

		/// <summary>
		/// Event raised when the group alias changed.
		/// </summary>
		/// <remarks>
		/// UCMA does not raise this event.
		/// </remarks>
		public event EventHandler<GroupAliasChangedEventArgs> GroupAliasChanged
		{
			// ReSharper disable ValueParameterNotUsed
			add { }
			remove { }
			// ReSharper restore ValueParameterNotUsed
		}

		/// <summary>
		/// Event raised when an alias for group has been set for the local connector user.
		/// </summary>
		/// <remarks>
		/// UCMA does not raise this event.
		/// </remarks>
		public event EventHandler<LocalUserGroupAliasChangedEventArgs> LocalUserGroupAliasChanged
		{
			// ReSharper disable ValueParameterNotUsed
			add { }
			remove { }
			// ReSharper restore ValueParameterNotUsed
		}

        #endregion

        /// <summary>
        /// Local user's endpoint.
        /// </summary>
        public TLocalEndpoint LocalEndpoint { get { return localEndpointResolver.Dependency; } }

        /// <summary>
        /// <see cref="IEnumerable{T}" /> of <typeparamref name="TGroupChatEndpoint" /> representing
        /// all the endpoints that the the connector knows about.
        /// </summary>
        public IEnumerable<TGroupChatEndpoint> GroupChatEndpoints { get { return groupChatEndpointCollectionResolver.Dependency.GetEndpoints(); } }

        /// <summary>
        /// Gets information about which modalities the connection should support as part of the connection negotiation.
        /// </summary>
	    public SupportedModalities SupportedModalities { get; }

	    /// <summary>
	    /// Local user's user ID.
	    /// </summary>
	    public string LocalUserId { get { return localUserResolver.Dependency; } }

        /// <summary>
        /// Prefix for group IDs.
        /// </summary>
        public string GroupIdPrefix
        {
            get
            {
                TGroupChatEndpoint groupChatEndpoint = groupChatEndpointResolver.Dependency;
                if (groupChatEndpoint == null || groupChatEndpoint.GroupChatServices == null)
                    return null;

                string domainName = groupChatEndpoint.GroupChatServices.DomainName.ToLower(CultureInfo.InvariantCulture);
                return "ma-chan://" + domainName + "/";
            }
        }

        /// <summary>
        /// Prefix for user IDs.
        /// </summary>
        public string UserIdPrefix { get { return "sip:"; } }

        /// <summary>
        /// Disposes all resources created by the connector.
        /// </summary>
        public void Dispose()
        {
	        if (!disposalFlag.TrySet())
		        return;

            // Cancel all async operations
	        asyncOperationBuffer.CancelAll(true /* throwException */);

            // Unregister event handlers
            UnregisterEventHandlers();
        
            // Executing manager instance shutdown 
            sessionManager.Dispose();
            privateConversationAggregateManager.Dispose();
            localPresenceManager.Dispose();
            preferredEndpointManager.Dispose();
            subscriberNotificationManager.Dispose();
            userSearchManager.Dispose();
            groupSearchManager.Dispose();
            groupHistorySearchManager.Dispose();
            groupManager.Dispose();
            preferencesManager.Dispose();
            localPresenceObserver.Dispose();
            localPresenceCategoryObserver.Dispose();
            remotePresenceManager.Dispose();
	        groupFileManager.Dispose();
	        multipartyConversationManager.Dispose();
	        userPhotoTransferManager.Dispose();
	        iceServersTokenRefresher.Dispose();
	        groupPoolAffinityManager.Dispose();
        }

        /// <summary>
        /// Asynchronously signs in to the UCS platform.
        /// </summary>
        /// <param name="claimsIdentity">Identity claims supplied by the external authentication provider on behalf of the user that the platform shall sign in as part of the operation.</param>
        /// <param name="presenceState">The state to set presence to (if not <see langword="null"/>).</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="claimsIdentity"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown if connector has been disposed.</exception>
        public Task<LogOnResult> LogOnAsync(ClaimsIdentity claimsIdentity, PresenceState? presenceState)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");
            if (presenceState != null)
                UcmaAssertionHelper.ValidUserPresenceState(presenceState.Value, "presenceState");

            disposalFlag.AssertNotDisposed("Cannot log on as the connector has been disposed.");

            TaskCompletionSource<LogOnResult> logOnCompletionSource = new TaskCompletionSource<LogOnResult>();

            DoLogOn(claimsIdentity, presenceState, logOnCompletionSource);

            return logOnCompletionSource.Task;
        }

        /// <summary>
        /// Asynchronously signs off from the UCS platform.
        /// </summary>
        public async Task LogOffAsync()
        {
            disposalFlag.AssertNotDisposed("Cannot log off as the connector has been disposed.");
            AssertSessionConnected();

            // Closing all conversations before actually logging off.
            Logger.Verbose("Processing a log off operation by closing all existing private and multiparty conversations.");
            privateConversationAggregateManager.CloseAllChats();
            multipartyConversationManager.CloseAllMultipartyChats();

			Logger.Verbose("Continuing processing of the log of operation by emptying the private conversation archiver trash can.");
            await conversationArchiverTrashCan.EmptyAllAsync();

            Logger.Verbose("Completing processing of the log of operation by logging off through the session manager.");
	        await sessionManager.LogOffAsync();
        }

        /// <summary>
        /// Gets the type of chat given the chat ID.
        /// </summary>
        /// <param name="chatId">The chat ID.</param>
        /// <returns>The type of chat given the chat ID.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="chatId"/> is <see langword="null"/>.</exception>
	    public ChatType GetChatType(string chatId)
	    {
			AssertionHelper.NotNull(chatId, "chatId");
		    disposalFlag.AssertNotDisposed("Cannot get chat type as the connector has been disposed.");
            AssertSessionConnected();

            return ChatIdHelper.GetChatType(chatId);
        }

        /// <summary>
        /// Gets the information about the maximum length of a message for the given chat type.
        /// </summary>
        /// <param name="chatType">The type of chat for which to get the max message length.</param>
        /// <returns>Information about the maximum length of a message for the given chat type.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType)
        {
            disposalFlag.AssertNotDisposed("Cannot get maximum message length as the connector has been disposed.");
            AssertSessionConnected();

            return messageLengthLimitManager.GetMaxMessageLength(chatType);
        }

        /// <summary>
        /// Gets the information about the maximum length of a story for the given chat type.
        /// </summary>
        /// <param name="chatType">The type of chat for which to get the max story length.</param>
        /// <returns>Information about the maximum length of a story for the given chat type.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType)
        {
            disposalFlag.AssertNotDisposed("Cannot get maximum story length as the connector has been disposed.");
            AssertSessionConnected();

            return messageLengthLimitManager.GetMaxStoryLength(chatType);
        }

        /// <summary>
        /// Gets the number of items in the given message.
        /// </summary>
        /// <param name="chatType">The type of chat for which to get message length.</param>
        /// <param name="messageContent">The message to be evaluated.</param>
        /// <returns>The number of items in the given message.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="messageContent"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public int GetMessageLength(ChatType chatType, IMessageContent messageContent)
        {
            AssertionHelper.NotNull(messageContent, "messageContent");
            disposalFlag.AssertNotDisposed("Cannot get message length as the connector has been disposed.");
            AssertSessionConnected();

            return messageLengthLimitManager.GetMessageLength(chatType, new MessageData(messageContent, Enumerable.Empty<IMessageMetadata>()));
        }

        /// <summary>
        /// Notifies people in the given chat that local user is composing a message.
        /// </summary>
        /// <param name="chatId">The chat to notify about the composing state.</param>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="System.ArgumentException">Thrown when a chat type of <paramref name="chatId"/> is not recognized (via <see cref="ChatIdHelper"/>).</exception>
        /// <remarks>
		/// It is important to note within the UCMA connector implementation the <see cref="IConversation"/> instances correspond only to
		/// their respective individual messages. As such the send message operations of a <see cref="IConversation"/> instances within
		/// the UCMA connector implementation will inherently issue a "not composing" indicator within the actual send message operation
		/// itself. As such the "composing" indicator will actually be sent with any message. Thus time interval based throttling of
		/// "composing" indicator should be handled internally since it is implicitly being sent with messages. 
		/// </remarks>
        public void NotifyComposing(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            disposalFlag.AssertNotDisposed("Cannot notify composing as the connector has been disposed.");
            AssertSessionConnected();

	        ChatType chatType = ChatIdHelper.GetChatType(chatId);
	        switch (chatType)
	        {
				case ChatType.Private:
					string normalizedPrivateChatId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Private);
					privateConversationAggregateManager.NotifyComposing(normalizedPrivateChatId);
	                break;
				case ChatType.Multiparty:
					string normalizedMultipartyChatId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Multiparty);
					multipartyConversationManager.NotifyComposing(normalizedMultipartyChatId);
					break;
				default:
					throw new ArgumentException("Cannot notify composing as the chat type of chat '" + chatId + "' is not recognised");
	        }
        }

        /// <summary>
        /// Notifies people in the given chat that local user has stopped composing a message.
        /// </summary>
        /// <param name="chatId">The chat to notify about the <i>not composing</i> state.</param>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="System.ArgumentException">Thrown when a chat type of <paramref name="chatId"/> is not recognized (via <see cref="ChatIdHelper"/>).</exception>
		/// <remarks>
		/// It is important to note within the UCMA connector implementation the <see cref="IConversation"/> instances correspond only to
		/// their respective individual messages. As such the send message operations of a <see cref="IConversation"/> instances within
		/// the UCMA connector implementation will inherently issue a "not composing" indicator within the actual send message operation
		/// itself. As such the actual sending of a "not composing" indicator by such means or directly via the appropriate connector
		/// method should be sufficient and therefore should not need to be called directly in addition to such a message send operation.
		/// </remarks>
        /// <seealso cref="CaldaVex.Core.Collaboration.Connectors.IConnector.NotifyComposing"/>
		/// <seealso cref="CaldaVex.Core.Collaboration.Connectors.IConnector.NotifyNotComposing"/>
		public void NotifyNotComposing(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            disposalFlag.AssertNotDisposed("Cannot notify not composing as the connector has been disposed.");
            AssertSessionConnected();

			ChatType chatType = ChatIdHelper.GetChatType(chatId);
	        switch (chatType)
	        {
				case ChatType.Private:
					string normalizedPrivateChatId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Private);
					privateConversationAggregateManager.NotifyNotComposing(normalizedPrivateChatId);
	                break;
				case ChatType.Multiparty:
					string normalizedMultipartyChatId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Multiparty);
					multipartyConversationManager.NotifyNotComposing(normalizedMultipartyChatId);
					break;
				default:
					throw new ArgumentException("Cannot notify not composing as the chat type of chat '" + chatId + "' is not recognised");
	        }
        }

        /// <summary>
        /// Closes the chat.
        /// </summary>
        /// <param name="chatId">The chat to be closed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="System.ArgumentException">Thrown when <paramref name="chatId"/> is not a valid private chat ID (via <see cref="ChatIdHelper"/>).</exception>
        public void CloseChat(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            disposalFlag.AssertNotDisposed("Cannot close chat as the connector has been disposed.");
            AssertSessionConnected();
            
            string normalizedPrivateChatId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Private);
            privateConversationAggregateManager.CloseChat(normalizedPrivateChatId);
        }

        /// <summary>
        /// Asynchronously declines previously received chat request.
        /// </summary>
        /// <param name="request">The chat request to be declined.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <remarks>
        /// <para>
        /// The <paramref name="request"/> is created by UCMA platform and passed to the applications via <see cref="InvitationReceived"/> 
        /// events. The applications can pass them back to UCMA via this method to decline the request. Calling the method is equivalent 
        /// to UCMA's conversation object's DeclineInvitation() method which does the actual low level operation.
        /// </para>
        /// <para>
        /// This is a no-op for multiparty chat.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="request"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task DeclineChatRequestAsync(IRequestId request)
        {
            AssertionHelper.NotNull(request, "request");
            disposalFlag.AssertNotDisposed("Cannot decline chat request as the connector has been disposed.");
            AssertSessionConnected();

            return privateConversationAggregateManager.DeclineChatRequestAsync(request);
        }

        /// <summary>
        /// Asynchronously accepts previously received chat request.
        /// </summary>
        /// <param name="request">An object of type <see cref="IRequestId"/> which identifies the chat request that the local user 
        /// wants to accept.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <remarks>
        /// <para>
        /// The <paramref name="request"/> is created by UCMA platform and passed to the applications via <see cref="InvitationReceived"/> 
        /// events. The applications can pass them back to UCMA via this method to decline the request. Calling the method is equivalent 
        /// to UCMA's conversation object's <c>AcceptInvitation()</c> method which does the actual low level operation.
        /// </para>
        /// <para>
        /// This is a no-op for multiparty chat.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="request"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task AcceptChatRequestAsync(IRequestId request)
        {
            AssertionHelper.NotNull(request, "request");
            disposalFlag.AssertNotDisposed("Cannot accept chat request as the connector has been disposed.");
            AssertSessionConnected();

            return privateConversationAggregateManager.AcceptChatRequestAsync(request);
        }

        /// <summary>
        /// Gets the <see cref="HistorySearchResultSet"/> pertaining to the history search asynchronously.
        /// </summary>
        /// <param name="options">The <see cref="HistorySearchOptions"/> that provides the parameters that control the history search.</param>
        /// <param name="progressHandler">An optional progress handler to receive notifications as the operation progresses.</param>
        /// <param name="cancellationToken">Used to request that a history search be cancelled.</param>
        /// <returns>An object representation of the asynchronous operation. Its result value is a <see cref="IncrementalOperationResult{TKey,TValue}"/>
        /// whereby the key of type <see cref="string"/> represents the normalized ID for the chat that was searched, such that an error will have
        /// occurred if the value is still <see langword="null"/>, and where the value of type <see cref="HistorySearchResultSet"/> represents
        /// the result set of found messages that the operation produced.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="options"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchHistoryAsync(HistorySearchOptions options, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(options, "options");
            disposalFlag.AssertNotDisposed("Cannot search history as the connector has been disposed.");
            AssertSessionConnected();

            return groupHistorySearchManager.SearchHistoryAsync(options, progressHandler, cancellationToken);
        }

        /// <summary>
        /// Gets the ID of a chat asynchronously given its name.
        /// </summary>
        /// <param name="chatName">The name of the chat whose ID will be retrieved.</param>
        /// <param name="chatType">The type of chat.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <remarks>
		/// <para>
		/// Do not pass in an already normalized group ID when <paramref name="chatType"/> is set to <see cref="ChatType.Group"/>; instead pass in
		/// a group (subject) name, which can be retrieved via <see cref="IConversation.Name"/> if there is already a conversation open.
        /// </para>
		/// <para>
		/// <paramref name="chatType"/> of <see cref="ChatType.Group"/> is valid only if the local user has already joined or was invited
		/// to the group. When the local user has not been invited and not already joined the group, the returned operation will
		/// contain an exception indicating the operation failed because the <paramref name="chatType"/> group is not found.
		/// </para>
		/// <para>
		/// When <paramref name="chatType"/> is set to <see cref="ChatType.Private"/>, the normalized chat ID will be returned.
		/// Normalization will involve conversion of a contact ID to a SIP URI.
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="chatName"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="chatType"/> is not known (i.e., it is a light client which does not support other modalities).</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="System.ArgumentException">Thrown when <paramref name="chatType"/> is not <see cref="ChatType.Group"/> or <see cref="ChatType.Private"/>.</exception>
        public Task<string> GetChatIdAsync(string chatName, ChatType chatType)
        {
            AssertionHelper.NotNull(chatName, "chatName");
            disposalFlag.AssertNotDisposed("Cannot get chat ID as the connector has been disposed.");
            AssertSessionConnected();

            if (chatType == ChatType.Private)
            {
                string chatId = ChatIdHelper.EnsureIdHasUserProtocol(chatName);
                string normalizedChatId = ChatIdHelper.NormalizeAndValidate(chatId, chatType);

                return Task.FromResult(normalizedChatId);
            }
            
            if (chatType == ChatType.Group)
                return groupManager.GetGroupIdByNameAsync(chatName);
            
            throw new ArgumentException(string.Format("Cannot get chat ID for given chat name '{0}' as the given chat type '{1}' is not recognized.", chatName, chatType));
        }

		/// <summary>
		/// Gets metadata about a group chat.
		/// </summary>
		/// <param name="groupId">The ID of the group.</param>
		/// <returns>Metadata pertaining to the group chat.</returns>
		/// <remarks>
		/// For UCMA groups the returned <see cref="IGroupMetadata.GroupId"/> will not literally match what was passed
		/// in as <paramref name="groupId"/>. The reason is that internally the <paramref name="groupId"/> is normalized
		/// to a SIP URI, but for groups the unnormalized <paramref name="groupId"/> is without the SIP URI protocol since
		/// it is not how the technology does things. As such an external caller to this operation passing in a SIP URI
		/// group ID would fail, and the <see cref="IGroupMetadata.GroupId"/> returned is as explained expected not to exactly
		/// match <paramref name="groupId"/> due to the normalization done as part of this internal implementation.
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
		public Task<IEnumerable<IGroupMetadata>> GetGroupMetadataAsync(string groupId)
		{
			AssertionHelper.NotNull(groupId, "groupId");
			disposalFlag.AssertNotDisposed("Cannot get group metadata as the connector has been disposed.");
			AssertSessionConnected();

			string normalizedGroupId = ChatIdHelper.NormalizeAndValidate(groupId, ChatType.Group);
			return groupManager.GetGroupMetadataAsync(normalizedGroupId);
		}

		/// <summary>
        /// Asynchronously retrieves chat history of the given chat.
        /// </summary>
        /// <param name="chatId">Chat ID of the chat whose history is to be retrieved.</param>
        /// <param name="messageCount">Number of messages to retrieve. Specify -1 to retrieve all.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="System.NotSupportedException">Thrown when <paramref name="chatId"/> is a chat type that does not support chat history.</exception>
        public Task<IEnumerable<IMessage>> GetChatHistoryAsync(string chatId, int messageCount)
        {
            AssertionHelper.NotNull(chatId, "chatId");
			disposalFlag.AssertNotDisposed("Cannot get chat history as the connector has been disposed.");
            AssertSessionConnected();

            ChatType chatType = ChatIdHelper.GetChatType(chatId);

            // Conversation history is only supported for history of archived IM session and for group chat.
            if (chatType != ChatType.Group && chatType != ChatType.Private)
            {
                throw new NotSupportedException(string.Format(
                    "Chat history can only be retrieved for groups and private chats. The given chat ID '{0}' is of type '{1}'.",
                    chatId, chatType));
            }

            if (chatType == ChatType.Private)
            {
                string normalizedPrivateChatId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Private);
                return privateConversationAggregateManager.GetRecentConversationHistoryAsync(normalizedPrivateChatId, messageCount);
            }

            string normalizedGroupId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Group);
            return groupManager.GetChatHistoryAsync(normalizedGroupId, messageCount);
        }

        /// <summary>
        /// Asynchronously joins a group chat.
        /// </summary>
        /// <param name="groupId">The ID of the group to join.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<JoinGroupResult> JoinGroupAsync(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            disposalFlag.AssertNotDisposed("Cannot join group as the connector has been disposed.");
            AssertSessionConnected();

            string normalizedGroupId = ChatIdHelper.NormalizeAndValidate(groupId, ChatType.Group);
            return groupManager.JoinGroupAsync(normalizedGroupId);
        }

        /// <summary>
        /// Asynchronously leaves a group chat.
        /// </summary>
        /// <param name="groupId">The ID of the group to leave.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="groupId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task LeaveGroupAsync(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            disposalFlag.AssertNotDisposed("Cannot leave group as the connector has been disposed.");
            AssertSessionConnected();

            string normalizedGroupId = ChatIdHelper.NormalizeAndValidate(groupId, ChatType.Group);
            return groupManager.LeaveGroupAsync(normalizedGroupId);
        }

        /// <summary>
        /// Asynchronously sends a message to a chat.
        /// </summary>
        /// <param name="chatId">The ID of the chat to which the message will be sent.</param>
        /// <param name="message">The message to send.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> or <paramref name="message"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IMessage> SendMessageAsync(string chatId, IMessageContent message)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            AssertionHelper.NotNull(message, "message");
            disposalFlag.AssertNotDisposed("Cannot send message as the connector has been disposed.");
            AssertSessionConnected();

	        ChatType chatType = ChatIdHelper.GetChatType(chatId);
	        string normalizedChatId = ChatIdHelper.NormalizeAndValidate(chatId, chatType);
            switch (chatType)
	        {
		        case ChatType.Group:
			        return groupManager.SendMessageAsync(normalizedChatId, message, Enumerable.Empty<IMessageMetadata>());
				case ChatType.Private:
					return privateConversationAggregateManager.SendMessageAsync(normalizedChatId, message);
				case ChatType.Multiparty:
					return multipartyConversationManager.SendMessageAsync(normalizedChatId, message);
				default:
					throw new NotSupportedException(string.Format("Cannot send message to chat '{0}' of type '{1}' because the chat type is not supported.", normalizedChatId, chatType));
	        }
        }

        /// <summary>
        /// Asynchronously sends a message to a chat with custom metadata.
        /// </summary>
        /// <param name="chatId">The ID of the chat to which the message will be sent.</param>
        /// <param name="message">The message to send.</param>
        /// <param name="metadata">Metadata to be added to the message. Empty list to add no metadata.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> or <paramref name="message"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="NotSupportedException">
		/// Thrown when using a chat type that does not support message metadata combined with non-empty <paramref name="metadata"/>.
		/// </exception>
        public Task<IMessage> SendMessageAsync(string chatId, IMessageContent message, IEnumerable<IMessageMetadata> metadata)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            AssertionHelper.NotNull(message, "message");
            AssertionHelper.NotNull(metadata, "metadata");
            disposalFlag.AssertNotDisposed("Cannot send message as the connector has been disposed.");
            AssertSessionConnected();

	        ChatType chatType = ChatIdHelper.GetChatType(chatId);
	        string normalizedChatId = ChatIdHelper.NormalizeAndValidate(chatId, chatType);
            switch (chatType)
	        {
		        case ChatType.Group:
			        return groupManager.SendMessageAsync(normalizedChatId, message, metadata);
				case ChatType.Private:
					if (metadata.Any())
						throw new NotSupportedException(string.Format("Cannot send message with metadata to chat '{0}' of type '{1}' because the chat type does not support message metadata.", normalizedChatId, chatType));

					return privateConversationAggregateManager.SendMessageAsync(normalizedChatId, message);
				case ChatType.Multiparty:
					if (metadata.Any())
						throw new NotSupportedException(string.Format("Cannot send message with metadata to chat '{0}' of type '{1}' because the chat type does not support message metadata.", normalizedChatId, chatType));

					return multipartyConversationManager.SendMessageAsync(normalizedChatId, message);
                default:
					throw new NotSupportedException(string.Format("Cannot send message to chat '{0}' of type '{1}' because the chat type is not supported.", normalizedChatId, chatType));
	        }
        }

        /// <summary>
        /// Subscribes to the given users for presence change notifications.
        /// </summary>
        /// <remarks>
        /// Currently it only does permanent subscription.
        /// </remarks>
        /// <param name="userIds">An <see cref="IEnumerable{T}"/> of <see cref="string"/> representing the IDs of users to subscribe for presence.</param>
        /// <param name="subscriptionMode">The mode under which the subscription should occur, which is essentially the mode that pertains to how the subscription should timeout if at all.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentException">Thrown if a user ID is passed in that is already normalized such that it is a valid UCMA address.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="userIds"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="InvalidOperationException">Thrown when the connection to the underlying chat system is not established.</exception>
	    public Task SubscribeUsersAsync(IEnumerable<string> userIds, SubscriptionMode subscriptionMode)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            disposalFlag.AssertNotDisposed("Cannot subscribe user as the connector has been disposed.");
            AssertSessionConnected();

            return remotePresenceManager.SubscribeUsersAsync(userIds.Select(userId => ChatIdHelper.NormalizeAndValidate(userId, ChatType.Private)).ToList(), subscriptionMode);
        }

        /// <summary>
        /// Asynchronously retrieves metadata of a given user(s) without requesting for permanent subscription.
        /// </summary>
        /// <param name="userIds">An <see cref="IEnumerable{T}"/> of <see cref="string"/> representing the IDs of users.</param>
		/// <param name="progressHandler">An optional progress handler to receive notifications as the operation progresses.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentException">Thrown if a user ID is passed in that is already normalized such that it is a valid UCMA address.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="userIds"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="InvalidOperationException">Thrown when the connection to the underlying chat system is not established.</exception>
        /// <remarks>
        /// The effect of this operation is equivalent of calling <see cref="SubscribeUsersAsync"/> with temporary subscription.
        /// </remarks>
		public Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetUserMetadataAsync(IEnumerable<string> userIds, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler)
        {
            AssertionHelper.NotNull(userIds, "userIds");
			disposalFlag.AssertNotDisposed("Cannot get user metadata as the connector has been disposed.");
            AssertSessionConnected();

            return remotePresenceManager.GetUserMetadataAsync(userIds.Select(userId => ChatIdHelper.NormalizeAndValidate(userId, ChatType.Private)).ToList(), progressHandler);
        }

        /// <summary>
        /// Asynchronously searches for users.
        /// </summary>
        /// <param name="searchTerm">The criteria to be used search for a user.</param>
        /// <param name="progressHandler">An optional progress handler to receive notifications as the operation progresses.</param>
        /// <param name="cancellationToken">Used to request that a user search be cancelled.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="searchTerm"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
		public Task<IncrementalOperationResult<string, User>> SearchUsersAsync(string searchTerm, IProgress<QueryProgressNotification<string, User>> progressHandler, CancellationToken cancellationToken)
        {
			AssertionHelper.NotNull(searchTerm, "searchTerm");
			disposalFlag.AssertNotDisposed("Cannot search for users as the connector has been disposed.");
            AssertSessionConnected();

            return userSearchManager.SearchUsersAsync(searchTerm, progressHandler, cancellationToken);
        }

	    /// <summary>
        /// Asynchronously sets the local user presence.
        /// </summary>
        /// <param name="presenceState">The state to set the local user to.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="presenceState"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task SetPresenceAsync(PresenceState presenceState)
        {
            UcmaAssertionHelper.ValidUserPresenceState(presenceState, "presenceState");
            disposalFlag.AssertNotDisposed("Cannot set presence as the connector has been disposed.");
            AssertSessionConnected();

            return localPresenceManager.SetUserStateAsync(presenceState);
        }

        /// <summary>
        /// Asynchronously sets the user's note.
        /// </summary>
        /// <param name="userNote">The note to set.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="userNote"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task SetNoteAsync(string userNote)
        {
			AssertionHelper.NotNull(userNote, "userNote");
			disposalFlag.AssertNotDisposed("Cannot set presence as the connector has been disposed.");
            AssertSessionConnected();

            return localPresenceManager.SetUserNoteAsync(userNote);
        }

        /// <summary>
        /// Asynchronously reset presence to the way it was captured at log on time.
        /// </summary>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task ResetPresenceAsync()
        {
            disposalFlag.AssertNotDisposed("Cannot reset presence as the connector has been disposed.");
            AssertSessionConnected();

            return localPresenceManager.ResetPresenceAsync();
        }

        /// <summary>
        /// Sets the local user's preferred endpoint communications state.
        /// </summary>
		/// <param name="isEndpointActive">Indicates whether the endpoint is active or not.</param>        
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public void SetActive(bool isEndpointActive)
        {
			disposalFlag.AssertNotDisposed("Cannot set active as the connector has been disposed.");
            AssertSessionConnected();

            preferredEndpointManager.SetActive(isEndpointActive);
        }

        /// <summary>
        /// Asynchronously loads local user's dock from server.
        /// </summary>
        /// <param name="forceLatest">Flag indicating whether to force retrieval from data source as opposed to cache.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IDockStructure> LoadDockAsync(bool forceLatest)
        {
            disposalFlag.AssertNotDisposed("Cannot load dock as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.LoadDockAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously loads local user's groups from server.
        /// </summary>
        /// <param name="forceLatest">Flag indicating whether to force retrieval from data source as opposed to cache.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IEnumerable<IGroupPreference>> LoadGroupPreferencesAsync(bool forceLatest)
        {
            disposalFlag.AssertNotDisposed("Cannot load group preferences as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.LoadGroupPreferencesAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously loads invitations from server.
        /// </summary>
        /// <param name="forceLatest">Flag indicating whether to force retrieval from data source as opposed to cache.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            disposalFlag.AssertNotDisposed("Cannot load invitations as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.LoadInvitationsAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously loads local user's contact list from server.
        /// </summary>
        /// <param name="forceLatest">Flag indicating whether to force retrieval from data source as opposed to cache.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IEnumerable<IContactPreference>> LoadContactPreferencesAsync(bool forceLatest)
        {
            disposalFlag.AssertNotDisposed("Cannot load contact preferences as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.LoadContactPreferencesAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously loads local user's filters from server.
        /// </summary>
        /// <param name="forceLatest">Flag indicating whether to force retrieval from data source as opposed to cache.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IEnumerable<IFilterPreference>> LoadFilterPreferencesAsync(bool forceLatest)
        {
            disposalFlag.AssertNotDisposed("Cannot load filter preferences as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.LoadFilterPreferencesAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously loads preferences for local user in the form of name-value pairs.
        /// </summary>
        /// <param name="preferences">An enumerable of the names of preferences to retrieve.</param>
        /// <param name="forceLatest">Flag indicating whether to force retrieval from data source as opposed to cache.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="preferences"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IDictionary<string, string>> LoadCustomPreferencesAsync(IEnumerable<string> preferences, bool forceLatest)
        {
            AssertionHelper.NotNull(preferences, "preferences");
            disposalFlag.AssertNotDisposed("Cannot load custom preferences as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.LoadCustomPreferencesAsync(preferences, forceLatest);
        }

        /// <summary>
		/// Asynchronously Adds groups to the local user's group list.
        /// </summary>
        /// <param name="groups">An enumerable of <see cref="SaveableGroupPreference"/> containing groups to add.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="groups"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
        {
            AssertionHelper.NotNull(groups, "groups");
            disposalFlag.AssertNotDisposed("Cannot add groups as the connector has been disposed.");
            AssertSessionConnected();
            
            return preferencesManager.AddGroupsAsync(groups);
        }

        /// <summary>
        /// Asynchronously removes groups from the local user's group list.
        /// </summary>
        /// <param name="groupIds">An enumerable of <see cref="string"/> containing the IDs of groups to remove.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="groupIds"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task RemoveGroupsAsync(IEnumerable<string> groupIds)
        {
            AssertionHelper.NotNull(groupIds, "groupIds");
            disposalFlag.AssertNotDisposed("Cannot remove groups as the connector has been disposed.");
            AssertSessionConnected();
            
            IEnumerable<string> normalizedGroupIds;
            try
            {
	            normalizedGroupIds = groupIds.Select(g => ChatIdHelper.NormalizeAndValidate(g, ChatType.Group)).ToList();
            }
			catch (ArgumentException ex)
            {
                throw new ArgumentException("One or more group IDs failed validation.", "groupIds", ex);
            }

            return preferencesManager.RemoveGroupsAsync(normalizedGroupIds);
        }

        /// <summary>
        /// Asynchronously marks send ports or conversation stores as read and notifies local device state listeners as such
        /// to prevent repetitive notifications from being raised in the case of subsequent logon's in the future.
        /// </summary>
        /// <param name="updates">An enumerable of <see cref="IMarkAsReadUpdate"/> representing the updates to mark.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="updates"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public async Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
        {
            AssertionHelper.NotNull(updates, "updates");
            disposalFlag.AssertNotDisposed("Cannot mark as read as the connector has been disposed.");
            AssertSessionConnected();

            Dictionary<ChatType, IGrouping<ChatType, IMarkAsReadUpdate>> updateGroups = updates.GroupBy(update => GetChatType(update.Id)).ToDictionary(grouping => grouping.Key);

            // Deal with private chats.
            IGrouping<ChatType, IMarkAsReadUpdate> privateChatUpdates;
            if (updateGroups.TryGetValue(ChatType.Private, out privateChatUpdates))
            {
                foreach (string privateChatId in privateChatUpdates.Select(u => u.Id))
                    privateConversationAggregateManager.NotifyRead(privateChatId);
            }

            // Deal with multiparty chats.
            IGrouping<ChatType, IMarkAsReadUpdate> multipartyChatUpdates;
            if (updateGroups.TryGetValue(ChatType.Multiparty, out multipartyChatUpdates))
            {
                foreach (string multipartyChatId in multipartyChatUpdates.Select(u => u.Id))
                    multipartyConversationManager.NotifyRead(multipartyChatId);
            }

            // Deal with group chats.
            IGrouping<ChatType, IMarkAsReadUpdate> groupChatUpdates;
            if (updateGroups.TryGetValue(ChatType.Group, out groupChatUpdates))
                await preferencesManager.MarkAsReadAsync(groupChatUpdates);
        }

        /// <summary>
        /// Asynchronously marks till the given invitation as read and notifies local device listeners to update accordingly.
        /// </summary>
        /// <param name="lastReadInvitationId">The invitation ID representing the last invitation to mark as read (inclusive of all those that came before on that given day).</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="lastReadInvitationId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task MarkInvitationsAsReadAsync(IInvitationId lastReadInvitationId)
        {
			AssertionHelper.NotNull(lastReadInvitationId, "lastReadInvitationId");
            disposalFlag.AssertNotDisposed("Cannot mark invitations as read as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.MarkInvitationsAsReadAsync(lastReadInvitationId);
        }

        /// <summary>
        /// Asynchronously adds contacts to the local user's contact list.
        /// </summary>
        /// <param name="contacts">An enumerable of <see cref="IContactPreference"/> containing contacts to add.</param>
        /// <param name="progressHandler">An optional progress handler to receive notifications as the operation progresses.</param>
        /// <returns>An object representation of the asynchronous operation. In the case of success its result value represents the result 
        /// of the operation, whereby the successfully added contacts and any contacts that failed (each with the appropriate exception instance) are present.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="contacts"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
	    public async Task<IncrementalOperationResult<string, IContactPreference>> AddContactsAsync(IEnumerable<IContactPreference> contacts, IProgress<QueryProgressNotification<string, IContactPreference>> progressHandler)
        {
            AssertionHelper.NotNull(contacts, "contacts");
			disposalFlag.AssertNotDisposed("Cannot add contacts as the connector has been disposed.");
            AssertSessionConnected();

			AddContactsResult addContactsResult = await preferencesManager.AddContactsAsync(contacts);

			Dictionary<string, IContactPreference> successfulContacts = addContactsResult.AddedContacts.ToDictionary(contact => contact.Id);
			Dictionary<string, Exception> failedContacts = addContactsResult.FailedContacts.ToDictionary(contact => contact.Id, contact => default(Exception));

			return new IncrementalOperationResult<string, IContactPreference>(successfulContacts, failedContacts, Enumerable.Empty<Exception>());
        }

		/// <summary>
        /// Asynchronously removes contacts from the local user's contact list.
        /// </summary>
        /// <param name="contactIds">An enumerable of <see cref="string"/> containing the IDs of contacts to remove.</param>
        /// <param name="progressHandler">An optional progress handler to receive notifications as the operation progresses.</param>
		/// <returns>An object representation of the asynchronous operation. In the case of success its result value represents the result 
		/// of the operation, whereby the successfully removed contacts and any contacts that failed (each with the appropriate exception instance) are present.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="contactIds"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public async Task<IncrementalOperationResult<string, IContactPreference>> RemoveContactsAsync(IEnumerable<string> contactIds, IProgress<QueryProgressNotification<string, IContactPreference>> progressHandler)
        {
            AssertionHelper.NotNull(contactIds, "contactIds");
            disposalFlag.AssertNotDisposed("Cannot remove contacts as the connector has been disposed.");
            AssertSessionConnected();

            IEnumerable<string> normalizedContactIds;

            try
            {
	            normalizedContactIds = contactIds.Select(c => ChatIdHelper.NormalizeAndValidate(c, ChatType.Private)).ToList();
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("One or more contact IDs failed validation.", "contactIds", ex);
            }

	        RemoveContactsResult removeContactsResult = await preferencesManager.RemoveContactsAsync(normalizedContactIds);

			Dictionary<string, IContactPreference> successfulContacts = removeContactsResult.RemovedContacts.ToDictionary(contact => contact.Id);
			Dictionary<string, Exception> failedContacts = removeContactsResult.FailedContacts.ToDictionary(contact => contact.Id, contact => default(Exception));

			return new IncrementalOperationResult<string, IContactPreference>(successfulContacts, failedContacts, Enumerable.Empty<Exception>());
        }

        /// <summary>
        /// Creates a unique filter ID for this connector.
        /// </summary>
        /// <returns>An object representation of the asynchronous operation.</returns>
        public Task<string> CreateFilterIdAsync()
        {
            return Task.FromResult(filterIdHelper.GetUniqueFilterId());
        }

        /// <summary>
        /// Creates a multiparty chat identifier.
        /// </summary>
        /// <returns>The multiparty chat identifier.</returns>
        public string CreateMultipartyChatId()
        {
            return multipartyConversationManager.CreateMultipartyChatId();
        }

        /// <summary>
        /// Asynchronously creates a new multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat identifier to use for the chat.</param>
        /// <param name="userIds">The user identifiers of users to initially include in the chat.</param>
        /// <param name="subject">The subject of the multiparty chat.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="userIds"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<MultipartyChatCreationResult> CreateMultipartyChatAsync(string multipartyChatId, IEnumerable<string> userIds, string subject)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(userIds, "userIds");
            disposalFlag.AssertNotDisposed("Cannot create multiparty as the connector has been disposed.");
            AssertSessionConnected();

	        string normalizedMultipartyChatId = ChatIdHelper.NormalizeAndValidate(multipartyChatId, ChatType.Multiparty);
            return multipartyConversationManager.CreateMultipartyChatAsync(normalizedMultipartyChatId, userIds, subject);
        }

        /// <summary>
        /// Closes the multiparty chat.
        /// </summary>
        /// <param name="chatId">The chat to be closed.</param>
        public void CloseMultipartyChat(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            disposalFlag.AssertNotDisposed("Cannot close multiparty as the connector has been disposed.");
            AssertSessionConnected();

            string normalizedMultipartyChatId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Multiparty);
            multipartyConversationManager.CloseChat(normalizedMultipartyChatId);
        }

        /// <summary>
        /// Asynchronously joins the multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The identifier of the multiparty chat.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task<IMultipartyChatJoinResult> JoinMultipartyChatAsync(string multipartyChatId)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            disposalFlag.AssertNotDisposed("Cannot join multiparty as the connector has been disposed.");
            AssertSessionConnected();

            string normalizedMultipartyChatId = ChatIdHelper.NormalizeAndValidate(multipartyChatId, ChatType.Multiparty);
            return multipartyConversationManager.JoinMultipartyChatAsync(normalizedMultipartyChatId);
        }

        /// <summary>
        /// Invites users to join the specified multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The identifier of the multiparty chat.</param>
        /// <param name="userIds">The user identifiers to invite.</param>
        /// <returns>An operation that provides individual results for each inviting operation.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteMultipartyChatUsers(string multipartyChatId, IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(userIds, "userIds");
            disposalFlag.AssertNotDisposed("Cannot invite multiparty chat users as the connector has been disposed.");
            AssertSessionConnected();

            string normalizedMultipartyChatId = ChatIdHelper.NormalizeAndValidate(multipartyChatId, ChatType.Multiparty);
            return multipartyConversationManager.InviteUsers(normalizedMultipartyChatId, userIds);
        }

        /// <summary>
        /// Asynchronously sets the local endpoint as the active endpoint in a multiparty chat and returns an available modality.
        /// </summary>
        /// <param name="multipartyChatId">The identifier of the multiparty chat to escalate to.</param>
        /// <param name="escalatingChatId">The private chat identifier to escalate from.</param>
        /// <param name="subject">The subject of the multiparty chat.</param>
        /// <param name="invitedUserIds">The user identifiers to initially invite.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <remarks>
        /// This method will initiate the call with the modality in the private chat. The connector will then inform the caller of the modality that was
        /// actually agreed so that the caller is able to release other modalities that were not needed prior to proceeding. For example, in a chat that
        /// supports IM, this method will cause the private chat to initially offer both IM and Audio as options to escalate with. As soon as both
        /// parties in the multiparty chat are ready to start the call, the implementation will agree on Audio and provide that agreed modality in the
        /// result of the returned task. The caller can then communicate or release resources based on the fact that in this case IM was release-able if
        /// the caller was supporting joint actions because Audio offered the richer user experience and it was determined ahead of time that both
        /// sides of the the session supported it.
        /// </remarks>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="escalatingChatId"/> or <paramref name="multipartyChatId"/> or <paramref name="invitedUserIds"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="invitedUserIds"/> is empty.</exception>
        public Task<MultipartyChatEscalationResult> EscalateToMultipartyChatAsync(string multipartyChatId, string escalatingChatId, string subject, IEnumerable<string> invitedUserIds)
        {
            AssertionHelper.NotNull(escalatingChatId, "escalatingChatId");
            AssertionHelper.NotNull(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(invitedUserIds, "invitedUserIds");
            if (!invitedUserIds.Any())
                throw new ArgumentException("The invited users list cannot be empty.", "invitedUserIds");

            disposalFlag.AssertNotDisposed("Cannot get timestamp as the connector has been disposed.");
            AssertSessionConnected();

            ChatIdHelper.NormalizeAndValidate(escalatingChatId, ChatType.Private);
            return multipartyConversationManager.EscalateLocallyAsync(escalatingChatId, multipartyChatId, subject, invitedUserIds);
        }

		/// <summary>
		/// Asynchronously creates or modifies group filter preferences on the server.
		/// </summary>
		/// <param name="filters">An enumerable of <see cref="IFilterPreference"/> containing filters to add.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="filters"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
		public Task AddFiltersAsync(IEnumerable<IFilterPreference> filters)
		{
			AssertionHelper.NotNull(filters, "filters");
			disposalFlag.AssertNotDisposed("Cannot add filters as the connector has been disposed.");
			AssertSessionConnected();

			return preferencesManager.AddFiltersAsync(filters);
		}

        /// <summary>
		/// Asynchronously removes group filter preferences on the server.
        /// </summary>
        /// <param name="filterIds">An enumerable of <see cref="string"/> containing the IDs of the filters to be deleted.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="filterIds"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task RemoveFiltersAsync(IEnumerable<string> filterIds)
        {
            AssertionHelper.NotNull(filterIds, "filterIds");
            disposalFlag.AssertNotDisposed("Cannot remove filters as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.RemoveFiltersAsync(filterIds);
        }

        /// <summary>
		/// Asynchronously updates filter preferences having the same filter IDs as those specified by the <paramref name="filters"/> to 
		/// reflect the information contained therein.
        /// </summary>
        /// <param name="filters">An enumerable of <see cref="IFilterPreference"/> containing filters to be updated.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="filters"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            AssertionHelper.NotNull(filters, "filters");
            disposalFlag.AssertNotDisposed("Cannot update filters as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.UpdateFiltersAsync(filters);
        }

        /// <summary>
        /// Asynchronously saves client's preferences to the server.
        /// </summary>
        /// <param name="dockStructure">Dock structure to be saved.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="dockStructure"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task SaveDockAsync(IDockStructure dockStructure)
        {
			AssertionHelper.NotNull(dockStructure, "dockStructure");
			disposalFlag.AssertNotDisposed("Cannot save dock as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.SaveDockAsync(dockStructure);
        }

        /// <summary>
        /// Asynchronously saves preferences for local user in the form of name-value pairs.
        /// </summary>
        /// <param name="preferences">A dictionary of name-value pairs containing preferences to save.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="preferences"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task SaveCustomPreferencesAsync(IDictionary<string, string> preferences)
        {
            AssertionHelper.NotNull(preferences, "preferences");
            disposalFlag.AssertNotDisposed("Cannot save custom preferences as the connector has been disposed.");
            AssertSessionConnected();

            return preferencesManager.SaveCustomPreferencesAsync(preferences);
        }

	    /// <summary>
		/// Asynchronously downloads the file with the given ID in the given chat.
	    /// </summary>
	    /// <param name="fileId">File ID to be retrieved.</param>
	    /// <param name="chatId">Chat ID in which the file exists.</param>
	    /// <returns>An object representation of the asynchronous operation.</returns>
	    /// <exception cref="ArgumentNullException"><paramref name="fileId"/> or <paramref name="chatId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="NotSupportedException">Thrown if <paramref name="chatId"/> is a chat type which does not support file transfer.</exception>
        public Task<FileTransferResponse> DownloadFileAsync(IFileId fileId, string chatId)
        {
            AssertionHelper.NotNull(fileId, "fileId");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            disposalFlag.AssertNotDisposed("Cannot download file as the connector has been disposed.");
            AssertSessionConnected();

            ChatType chatType = ChatIdHelper.GetChatType(chatId);
	        string normalizedChatId = ChatIdHelper.NormalizeAndValidate(chatId, chatType);
            switch (chatType)
	        {
		        case ChatType.Private:
					return privateConversationAggregateManager.DownloadFileAsync(chatId, fileId);
		        case ChatType.Group:
					return groupFileManager.DownloadFileAsync(fileId, chatId);
				default:
					throw new NotSupportedException(string.Format("Cannot upload file to chat '{0}' of type '{1}' as upload files to the given type is not supported.", normalizedChatId, chatType));
	        }
        }

        /// <summary>
        /// Asynchronously uploads the file with given ID and displays request to remote participants in the given chat.
        /// </summary>
        /// <param name="fileName">Name of the file to upload.</param>
        /// <param name="chatId">Chat ID where the request would be sent.</param>
        /// <param name="content">Stream to read content from.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fileName"/> or <paramref name="chatId"/> or <paramref name="content"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
		/// <exception cref="NotSupportedException">Thrown if <paramref name="chatId"/> is a chat type which does not support file transfer.</exception>
        public Task<FileTransferResponse> UploadFileAsync(string fileName, string chatId, Stream content)
        {
            AssertionHelper.NotNullOrEmpty(fileName, "fileName");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertionHelper.NotNull(content, "content");
            disposalFlag.AssertNotDisposed("Cannot upload file as the connector has been disposed.");
            AssertSessionConnected();

            ChatType chatType = ChatIdHelper.GetChatType(chatId);
	        string normalizedChatId = ChatIdHelper.NormalizeAndValidate(chatId, chatType);
            switch (chatType)
	        {
		        case ChatType.Private:
			        return privateConversationAggregateManager.UploadFileAsync(normalizedChatId, fileName, content);
		        case ChatType.Group:
					return groupFileManager.UploadFileAsync(fileName, normalizedChatId, content);
				default:
					throw new NotSupportedException(string.Format("Cannot upload file to chat '{0}' of type '{1}' as upload files to the given type is not supported.", normalizedChatId, chatType));
	        }
        }

        /// <summary>
        /// Returns whether the message ID can be serialized (<see langword="true"/>) or not (<see langword="false"/>).
        /// </summary>
        /// <param name="messageId">The message ID to determine serializability.</param>
        /// <returns>Whether the message ID can be serialized (<see langword="true"/>) or not (<see langword="false"/>).</returns>
        /// <exception cref="ArgumentNullException"><paramref name="messageId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public bool IsMessageIdSerializable(IMessageId messageId)
        {
            disposalFlag.AssertNotDisposed("Cannot determine whether message ID is serializable as this instance has been disposed.");
            AssertSessionConnected();
            AssertionHelper.NotNull(messageId, "messageId");

            return messageIdSerializer.IsSerializable(messageId);
        }

        /// <summary>
        /// Serializes the given <see cref="IMessageId"/> to a <see cref="string" /> instance.
        /// </summary>
        /// <param name="messageId">Message ID to be serialized.</param>
        /// <returns>Serialized form of the given message ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="messageId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public string SerializeMessageId(IMessageId messageId)
        {
            disposalFlag.AssertNotDisposed("Cannot serialize message ID as this instance has been disposed.");
            AssertSessionConnected();
            AssertionHelper.NotNull(messageId, "messageId");

            return messageIdSerializer.Serialize(messageId);
        }

        /// <summary>
		/// Deserializes the given <see cref="string"/> instance to a <see cref="IMessageId"/> instance.
        /// </summary>
        /// <param name="serializedMessageId">Message ID to be deserialized.</param>
        /// <returns>Deserialized form of the given message ID.</returns>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="serializedMessageId"/> is <see langword="null"/> or empty.</exception>
        public IMessageId DeserializeMessageId(string serializedMessageId)
        {
            disposalFlag.AssertNotDisposed("Cannot deserialize message ID as this instance has been disposed.");
            AssertSessionConnected();
            AssertionHelper.NotNullOrEmpty(serializedMessageId, "serializedMessageId");

	        return messageIdSerializer.Deserialize(serializedMessageId, messageOrderingIdProvider);
        }

        /// <summary>
        /// Serializes the given <see cref="IFileId"/> to a <see cref="string" /> instance.
        /// </summary>
        /// <param name="fileId">File ID to be serialized.</param>
        /// <returns>Serialized form of the given file ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fileId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public string SerializeFileId(IFileId fileId)
        {
            disposalFlag.AssertNotDisposed("Cannot serialize file ID as this instance has been disposed.");
            AssertSessionConnected();
            AssertionHelper.NotNull(fileId, "fileId");

            return fileIdSerializer.Serialize(fileId);
        }

        /// <summary>
        /// Deserializes the given <see cref="string"/> instance to a <see cref="IFileId"/> instance.
        /// </summary>
        /// <param name="serializedFileId">File ID to be deserialized.</param>
        /// <returns>Deserialized form of the given file ID.</returns>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
		/// <exception cref="ArgumentNullException"><paramref name="serializedFileId"/> is <see langword="null"/> or empty.</exception>
        public IFileId DeserializeFileId(string serializedFileId)
        {
            disposalFlag.AssertNotDisposed("Cannot deserialize file ID as this instance has been disposed.");
            AssertSessionConnected();
            AssertionHelper.NotNullOrEmpty(serializedFileId, "serializedFileId");

            return fileIdSerializer.Deserialize(serializedFileId);
        }

        /// <summary>
        /// Opens a new conversation with the specified chat. This method will create and cache conversation object for a
        /// UCC IM chat session. It is important for also listening to subsequent messages from the remote participant.
        /// </summary>
        /// <param name="chatId">Chat or group ID.</param>
        /// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="chatId"/> is not a valid private chat ID (via <see cref="ChatIdHelper"/>).</exception>
        public void OpenChat(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            disposalFlag.AssertNotDisposed("Cannot open chat as the connector has been disposed.");
            AssertSessionConnected();

            string normalizedPrivateChatId = ChatIdHelper.NormalizeAndValidate(chatId, ChatType.Private);
            privateConversationAggregateManager.OpenChat(normalizedPrivateChatId);
        }

        /// <summary>
        /// Serializes the given <see cref="IPhotoId"/> to a <see cref="string" /> instance.
        /// </summary>
        /// <param name="photoId">Photo ID to be serialized.</param>
        /// <returns>Serialized form of the given photo ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="photoId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public string SerializePhotoId(IPhotoId photoId)
        {
            AssertionHelper.NotNull(photoId, "photoId");
            disposalFlag.AssertNotDisposed("Cannot serialize photo ID as this instance has been disposed.");
            AssertSessionConnected();

            return photoIdSerializer.Serialize(photoId);
        }

        /// <summary>
        /// Deserializes the given <see cref="string"/> instance to a <see cref="IPhotoId"/> instance.
        /// </summary>
        /// <param name="serializedPhotoId">Photo ID to be deserialized.</param>
        /// <returns>Deserialized form of the given photo ID.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="serializedPhotoId"/> is <see langword="null"/> or empty.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public IPhotoId DeserializePhotoId(string serializedPhotoId)
		{
			AssertionHelper.NotNullOrEmpty(serializedPhotoId, "serializedPhotoId");
			disposalFlag.AssertNotDisposed("Cannot deserialize photo ID as this instance has been disposed.");
			AssertSessionConnected();

            return photoIdSerializer.Deserialize(serializedPhotoId);
        }

		/// <summary>
		/// Asynchronously initializes the user photo download connection with the given <see cref="IPhotoId"/>
        /// in such a way that the photo will be pre-fetched before actually requesting the streaming of the photo
        /// to the caller via the result of the <see cref="Task{T}"/> operation.
        /// </summary>
		/// <param name="photoId">The photo ID of the user photo to initialize the download for.</param>
        /// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="photoId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
		public Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId)
        {
			AssertionHelper.NotNull(photoId, "photoId");
            disposalFlag.AssertNotDisposed("Cannot deserialize photo ID as this instance has been disposed.");
            AssertSessionConnected();

            return userPhotoTransferManager.InitializeUserPhotoDownloadAsync(photoId);
        }

        /// <summary>
        /// Gets a <see cref="IMessageId"/> instance from the given message ID and timestamp.
        /// </summary>
		/// <param name="messageId">The message ID.</param>
		/// <param name="timestamp">The timestamp.</param>
        /// <returns>A <see cref="IMessageId"/> instance for the given arguments.</returns>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public IMessageId GetGroupMessageId(long messageId, DateTimeOffset timestamp)
        {
            disposalFlag.AssertNotDisposed("Cannot get a group message ID as this instance has been disposed.");
            AssertSessionConnected();

            return new PersistentGroupMessageId(messageId, messageOrderingIdProvider.GetNextOrderingId(), new DateTimeOffset(serverTimeOffsetHelper.ConvertLocalTimeToGroupChatServerTime(timestamp)));
        }

        /// <summary>
        /// Gets a invitation ID for the given information.
        /// </summary>
        /// <param name="invitationId">The ID part of the <see cref="IInvitationId"/> that was unique.</param>
        /// <returns>The <see cref="IInvitationId"/> which uniquely identifies an <see cref="InvitationReceived"/> invitation event.</returns>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public IInvitationId GetInvitationId(int invitationId)
        {
            disposalFlag.AssertNotDisposed("Cannot get an invitation ID as the connector has been disposed.");
            AssertSessionConnected();
            
            return new GroupInvitationId(invitationId);
        }

        /// <summary>
        /// Gets the unique ID part of the <see cref="IMessageId"/> for the given message ID instance.
        /// </summary>
        /// <param name="messageId">The message ID whose unique part to get.</param>
        /// <returns>Unique part of for the given <see cref="IMessageId"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="messageId"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public long GetUniqueMessageId(IMessageId messageId)
        {
            AssertionHelper.NotNull(messageId, "messageId");
            disposalFlag.AssertNotDisposed("Cannot get unique message ID as the connector has been disposed.");
            AssertSessionConnected();

            PersistentGroupMessageId persistentGroupMessageId = messageId as PersistentGroupMessageId;
            if (persistentGroupMessageId != null)
                return persistentGroupMessageId.MessageId;
            
            NonPersistentGroupMessageId nonPersistentGroupMessageId = messageId as NonPersistentGroupMessageId;
            if (nonPersistentGroupMessageId != null)
                return nonPersistentGroupMessageId.Timestamp.Ticks;
            
            InstantMessageId instantMessageId = messageId as InstantMessageId;
            if (instantMessageId != null)
                return instantMessageId.Timestamp.Ticks;

            throw new ArgumentException(string.Format("Could not get unique message ID of unknown message ID '{0}'.", messageId));
        }

        /// <summary>
        /// Gets the unique ID part of the <see cref="IInvitationId"/> for the given invitation ID instance.
        /// </summary>
        /// <param name="invitationId">The invitation ID whose unique part to get.</param>
        /// <returns>Unique part of for the given <see cref="IInvitationId"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="invitationId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public int GetUniqueInvitationId(IInvitationId invitationId)
        {
            AssertionHelper.NotNull(invitationId, "invitationId");
            disposalFlag.AssertNotDisposed("Cannot get unique invitation ID as the connector has been disposed.");
            AssertSessionConnected();

            GroupInvitationId groupInvitationId = invitationId as GroupInvitationId;
            if (groupInvitationId != null)
                return groupInvitationId.Id;

            throw new ArgumentException(string.Format("Could not get unique invitation ID of unknown invitation ID '{0}'.", invitationId));
        }

        /// <summary>
        /// Gets the timestamp of the given <see cref="IMessageId"/>.
        /// </summary>
        /// <param name="messageId">The message ID whose timestamp will be retrieved.</param>
        /// <returns>The server side time the message specified by the given ID was emitted.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="messageId"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public DateTimeOffset GetTimestamp(IMessageId messageId)
        {
            AssertionHelper.NotNull(messageId, "messageId");
            disposalFlag.AssertNotDisposed("Cannot get timestamp as the connector has been disposed.");
            AssertSessionConnected();

            PersistentGroupMessageId persistentGroupMessageId = messageId as PersistentGroupMessageId;
            if (persistentGroupMessageId != null)
                return serverTimeOffsetHelper.ConvertGroupChatServerToLocalTime(persistentGroupMessageId.Timestamp.UtcDateTime);
            
            NonPersistentGroupMessageId nonPersistentGroupMessageId = messageId as NonPersistentGroupMessageId;
            if (nonPersistentGroupMessageId != null)
                return serverTimeOffsetHelper.ConvertGroupChatServerToLocalTime(nonPersistentGroupMessageId.Timestamp.UtcDateTime);
            
            InstantMessageId instantMessageId = messageId as InstantMessageId;
            if (instantMessageId != null)
                return instantMessageId.Timestamp;

            throw new ArgumentException(string.Format("Could not get timestamp of unknown message ID '{0}'.", messageId));
        }

		/// <summary>
        /// Creates a unique call ID.
		/// </summary>
		/// <param name="chatId">The chat ID of the chat to create the call ID for.</param>
        /// <returns>A unique call ID.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="chatId"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException">Thrown if the <paramref name="chatId"/> is unknown for call creation.</exception>
		/// <exception cref="NotSupportedException">Thrown if the <paramref name="chatId"/> is for a chat type which doesn't support audio calls.</exception>
		/// <exception cref="UcmaRuntimeException">Thrown when creating the call operation failed to complete for any reason.</exception>
        public string CreateCallId(string chatId)
        {
			AssertionHelper.NotNullOrEmpty(chatId, "chatId");
			ChatType chatType = ChatIdHelper.GetChatType(chatId);

			switch (chatType)
            {
				case ChatType.Private:
					return privateConversationAggregateManager.CreateCallId();
				case ChatType.Multiparty:
					return multipartyConversationManager.CreateCallId();
				default:
					throw new NotSupportedException("Creating a call ID that is not for a private or multiparty chat is not supported.");
			}
        }
        
		/// <summary>
		/// Asynchronously starts a new call in the given chat.
		/// </summary>
		/// <param name="callId">Call ID to start a call with.</param>
		/// <param name="chatId">Chat ID to start the call in.</param>
		/// <param name="initialOffer">The initial offer to be sent to remote participants.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="callId"/> or <paramref name="chatId"/> or <paramref name="initialOffer"/> is <see langword="null"/>.</exception>
		/// <exception cref="NotSupportedException">Thrown if the <paramref name="chatId"/> is for a chat type which doesn't support audio calls.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
		/// <exception cref="UcmaRuntimeException">Thrown when starting the call operation failed to complete for any reason.</exception>
		public Task StartCallAsync(string callId, string chatId, string initialOffer)
		{
			AssertionHelper.NotNull(callId, "callId");
			AssertionHelper.NotNull(chatId, "chatId");
			AssertionHelper.NotNull(initialOffer, "initialOffer");
			ChatType chatType = ChatIdHelper.GetChatType(chatId);

            disposalFlag.AssertNotDisposed("Cannot start call as the connector has been disposed.");
			AssertSessionConnected();

			switch (chatType)
			{
				case ChatType.Private:
					return privateConversationAggregateManager.StartCallAsync(callId, chatId, initialOffer);
				case ChatType.Multiparty:
					return multipartyConversationManager.StartCallAsync(callId, chatId, initialOffer);
				default:
					throw new NotSupportedException("Cannot start a call that is not in a private or multiparty chat.");
			}
        }

        /// <summary>
        /// Asynchronously sets the photo of the local connector user.
        /// </summary>
        /// <remarks>The user must have the permission to set their user photo.</remarks>
        /// <remarks>The given <paramref name="content"/> must conform to the restrictions imposed by the <see cref="IUserPhotoSetter.UserPhotoConstraint"/>.</remarks>
        /// <param name="content">The user photo as a stream.</param>
        /// <param name="cancellationToken">Used to request that the setting of the user photo be cancelled.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="content"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        public Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(content, "content");
			disposalFlag.AssertNotDisposed("Cannot set the user photo as this instance has been disposed.");
            AssertSessionConnected();

            return userPhotoTransferManager.SetUserPhotoAsync(content, cancellationToken);
        }

        /// <summary>
        /// Ends the call.
        /// </summary>
        /// <param name="callId">Call ID of the call that is to be ended.</param>
		/// <param name="chatId">Chat ID of the chat that the call is to be ended in.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="callId"/> is <see langword="null"/>.</exception>
        /// <exception cref="NotSupportedException">Thrown if the <paramref name="chatId"/> is for a chat type which doesn't support audio calls.</exception>
        /// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="UcmaRuntimeException">Thrown when ending the call operation failed to complete for any reason.</exception>
		public void EndCall(string callId, string chatId)
		{
			AssertionHelper.NotNull(callId, "callId");
			ChatType chatType = ChatIdHelper.GetChatType(chatId);

            disposalFlag.AssertNotDisposed("Cannot end call as the connector has been disposed.");
			AssertSessionConnected();

			switch (chatType)
			{
				case ChatType.Private:
					privateConversationAggregateManager.EndCall(callId, chatId);
					break;
				case ChatType.Multiparty:
					multipartyConversationManager.EndCall(callId, chatId);
					break;
				default:
					throw new NotSupportedException("Cannot end a call that is not in a private or multiparty chat.");
			}
        }

		/// <summary>
		/// Asynchronously renegotiates the call with a new offer.
		/// </summary>
		/// <param name="callId">Call ID of the call that is to be re-negotiated.</param>
		/// <param name="chatId">Chat ID of the chat being re-negotiated.</param>
		/// <param name="initialOffer">The new offer to be sent to remote participants.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="callId"/> or <paramref name="initialOffer"/> is <see langword="null"/>.</exception>
		/// <exception cref="NotSupportedException">Thrown if the <paramref name="chatId"/> is for a chat type which doesn't support audio calls.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="UcmaRuntimeException">Thrown when renegotiating the call operation failed to complete for any reason.</exception>
		public Task RenegotiateCallAsync(string callId, string chatId, string initialOffer)
		{
			AssertionHelper.NotNull(callId, "callId");
			AssertionHelper.NotNull(initialOffer, "initialOffer");
			ChatType chatType = ChatIdHelper.GetChatType(chatId);

            disposalFlag.AssertNotDisposed("Cannot renegotiate call as the connector has been disposed.");
			AssertSessionConnected();

			switch (chatType)
			{
				case ChatType.Private:
					return privateConversationAggregateManager.RenegotiateCallAsync(callId, chatId, initialOffer);
				case ChatType.Multiparty:
					return multipartyConversationManager.RenegotiateCallAsync(callId, chatId, initialOffer);
				default:
					throw new NotSupportedException("Cannot renegotiate a call that is not in a private or multiparty chat.");
			}
        }

		/// <summary>
		/// Asynchronously sends an answer in response to a call offer.
		/// </summary>
		/// <param name="callId">Call ID of the call that is being responded to.</param>
		/// <param name="chatId">Chat ID of the chat to send the answer in.</param>
		/// <param name="answer">The answer to send to the remote endpoint.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="callId"/> or <paramref name="answer"/> is <see langword="null"/>.</exception>
		/// <exception cref="NotSupportedException">Thrown if the <paramref name="chatId"/> is for a chat type which doesn't support audio calls.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="UcmaRuntimeException">Thrown when sending a call answer operation failed to complete for any reason.</exception>
		public Task SendCallAnswerAsync(string callId, string chatId, string answer)
		{
			AssertionHelper.NotNull(callId, "callId");
			AssertionHelper.NotNull(answer, "answer");
			ChatType chatType = ChatIdHelper.GetChatType(chatId);

            disposalFlag.AssertNotDisposed("Cannot send call answer as the connector has been disposed.");
			AssertSessionConnected();

			switch (chatType)
			{
				case ChatType.Private:
					return privateConversationAggregateManager.SendCallAnswerAsync(callId, chatId, answer);
				case ChatType.Multiparty:
					return multipartyConversationManager.SendCallAnswerAsync(callId, chatId, answer);
				default:
					throw new NotSupportedException("Cannot send a call answer to a call that is not in a private or multiparty chat.");
			}
			
		}

		/// <summary>
		/// Asynchronously accepts a call.
		/// </summary>
		/// <param name="callId">Call ID of the call to accept.</param>
		/// <param name="chatId">Chat ID of the chat where the call exists.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="callId"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException">Thrown if the <paramref name="chatId"/> is an invalid private chat ID.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="UcmaRuntimeException">Thrown when accepting the call operation failed to complete for any reason.</exception>
		public Task AcceptCallAsync(string callId, string chatId)
		{
			AssertionHelper.NotNull(callId, "callId");
			ChatIdHelper.AssertValid(chatId, ChatType.Private);

            disposalFlag.AssertNotDisposed("Cannot accept call as the connector has been disposed.");
			AssertSessionConnected();

			return privateConversationAggregateManager.AcceptCallAsync(callId, chatId);
        }

		/// <summary>
		/// Rejects a call before it is accepted.
		/// </summary>
		/// <param name="callId">Call ID of the call that is to be rejected.</param>
		/// <param name="chatId">Chat ID of the chat where the call exists.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="callId"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException">Thrown if the <paramref name="chatId"/> is not a valid private chat ID.</exception>
		/// <exception cref="InvalidOperationException">Thrown when this connector instance has been logged off (i.e., it is no longer functional).</exception>
        /// <exception cref="UcmaRuntimeException">Thrown when rejecting the call operation failed to complete for any reason.</exception>
		public void RejectCall(string callId, string chatId)
		{
			AssertionHelper.NotNull(callId, "callId");
			ChatIdHelper.AssertValid(chatId, ChatType.Private);

            disposalFlag.AssertNotDisposed("Cannot reject call as the connector has been disposed.");
			AssertSessionConnected();

			privateConversationAggregateManager.RejectCall(callId, chatId);
        }

		#region Not Supported Methods

	    /// <summary>
		/// (See Remarks) Asynchronously sets the group alias for the group and returns the local user group alias.
		/// </summary>
		/// <param name="groupId">The identifier of the group to set in the alias for.</param>
		/// <param name="groupAlias">The alias to set for the group.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <remarks>
		/// UCMA does not support this operation.
		/// </remarks>
		public Task<ILocalUserGroupAliasId> SetGroupAliasAsync(string groupId, string groupAlias)
		{
			throw new NotSupportedException();
		}

		#endregion

		/// <summary>
		/// Asynchronously searches for groups.
		/// </summary>
		/// <param name="criteria">The criteria to be used to search for a group.</param>
		/// <param name="progressHandler">An optional progress handler to receive notifications as the operation progresses.</param>
		/// <param name="cancellationToken">Used to request that a group search be cancelled.</param>
		/// <returns>An object representation of the asynchronous operation.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="criteria"/> is <see langword="null"/>.</exception>
		public Task<IncrementalOperationResult<string, DirectoryGroup>> SearchGroupsAsync(string criteria, IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler, CancellationToken cancellationToken)
		{
			AssertionHelper.NotNull(criteria, "criteria");

			return groupSearchManager.SearchGroupsAsync(criteria, progressHandler, cancellationToken);
		}
	
		#endregion

        #region Connection initialisation

        /// <summary>
        /// Executes the log on operation and guards against any exceptions being thrown from the async operation.
        /// </summary>
		/// <exception cref="ArgumentNullException">
		/// Thrown if <paramref name="claimsIdentity"/> or 
		/// <paramref name="taskCompletionSource"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="ArgumentException">Thrown if <paramref name="presenceState"/> is not a valid user presence state.</exception>
		/// <param name="claimsIdentity">Identity claims supplied by the external authentication provider on behalf of the user that the platform shall sign in as part of the operation.</param>
		/// <param name="presenceState">The state to set presence to (if not <see langword="null"/>).</param>
		/// <param name="taskCompletionSource">Instance through which the complete event will be registered.</param>
        private async void DoLogOn(ClaimsIdentity claimsIdentity, PresenceState? presenceState, TaskCompletionSource<LogOnResult> taskCompletionSource)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");
            AssertionHelper.NotNull(taskCompletionSource, "taskCompletionSource");
            if (presenceState != null)
				UcmaAssertionHelper.ValidUserPresenceState(presenceState.Value, "presenceState");

            try
            {
				LogOnResult result = await sessionManager.LogOnAsync(claimsIdentity, presenceState, SupportedModalities.HasFlag(SupportedModalities.PrivateAudio));
				Logger.Verbose("Handling successful session log on by notifying of completion via the completion source with result '{0}'.", result);
                taskCompletionSource.SetResult(result);
            }
            catch (Exception exception)
            {
                taskCompletionSource.SetException(exception);
            }

			Logger.Verbose("Finishing initialisation of connector instance by starting the event queue.");
            eventRaisingQueue.Start();
        }

        #endregion

        #region Event registration and unregistration

        /// <summary>
        /// Registers all event handlers.
        /// </summary>
        private void RegisterEventHandlers()
        {
            privateConversationAggregateManager.IncomingChatStateChanged += OnIncomingChatStateChanged;
            privateConversationAggregateManager.ComposingStateChanged += OnComposingStateChanged;
            privateConversationAggregateManager.MessageReceived += OnMessageReceived;
            privateConversationAggregateManager.CallAnswerReceived += OnCallAnswerReceived;
            privateConversationAggregateManager.CallOfferReceived += OnCallOfferReceived;
			privateConversationAggregateManager.CallEnded += OnCallEnded;
			privateConversationAggregateManager.IncomingCallReceived += OnIncomingCallReceived;
            
            groupManager.MessageReceived += OnMessageReceived;
            groupManager.GroupPropertiesChanged += OnGroupPropertiesChanged;
            groupManager.GroupParticipantsChanged += OnGroupParticipantsChanged;
            groupManager.GroupParticipantPrivilegeChanged += OnGroupParticipantPrivilegeChanged;
            groupManager.GroupKicked += OnGroupKicked;

			multipartyConversationManager.MessageReceived += OnMessageReceived;
			multipartyConversationManager.MultipartyChatEnded += OnMultipartyChatEnded;
			multipartyConversationManager.MultipartyChatInvitationReceived += OnMultipartyChatInvitationReceived;
			multipartyConversationManager.MultipartyChatJoined += OnMultipartyChatJoined;
			multipartyConversationManager.MultipartyChatEscalationStarted += OnMultipartyChatEscalationStarted;
			multipartyConversationManager.MultipartyChatParticipantsChanged += OnMultipartyChatParticipantsChanged;
            multipartyConversationManager.MultipartyChatRemoteComposingStateChanged += OnMultipartyChatRemoteComposingStateChanged;
            multipartyConversationManager.MultipartyChatLobbyEntered += OnMultipartyChatLobbyEntered;
			multipartyConversationManager.CallAnswerReceived += OnCallAnswerReceived;
			multipartyConversationManager.CallOfferReceived += OnCallOfferReceived;
			multipartyConversationManager.CallEnded += OnCallEnded;
			multipartyConversationManager.ActiveModalitiesChanged += OnMultipartyChatActiveModalitiesChanged;
            multipartyConversationManager.ParticipantModalitiesChanged += OnParticipantModalitiesChanged;

            localPresenceObserver.LocalUserMetadataReceived += OnLocalUserMetadataReceived;

            remotePresenceManager.UserMetadataReceived += OnRemoteUserMetadataReceived;
            remotePresenceManager.UserSubscriptionFailed += OnRemoteUserSubscriptionFailed;

	        subscriberNotificationManager.SubscriberNotificationReceived += OnSubscriberNotificationReceived;
			preferredEndpointManager.ActiveEndpointChanged += OnActiveEndpointChanged;

            preferencesManager.ContactAdded += OnContactAdded;
            preferencesManager.ContactRemoved += OnContactRemoved;
            preferencesManager.GroupAdded += OnGroupAdded;
            preferencesManager.GroupMarkedAsRead += OnGroupMarkedAsRead;
            preferencesManager.GroupRemoved += OnGroupRemoved;
            preferencesManager.FilterAdded += OnFilterAdded;
            preferencesManager.FilterUpdated += OnFilterUpdated;
            preferencesManager.FilterRemoved += OnFilterRemoved;
            preferencesManager.InvitationReceived += OnInvitationReceived;
            preferencesManager.InvitationMarkedAsRead += OnInvitationMarkedAsRead;

            sessionManager.Disconnected += OnDisconnected;

	        userPhotoTransferManager.SetUserPhotoPermissionChanged += OnSetUserPhotoPermissionChanged;

            iceServersTokenRefresher.IceServersTokenRefreshed += OnIceServersTokenRefreshed;
        }

        /// <summary>
		/// Event handler which handles changes to the participants of a multiparty chat.
        /// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="multipartyChatParticipantsChangedEventArgs">The multiparty chat participants changed information.</param>
		private void OnMultipartyChatParticipantsChanged(object sender, MultipartyChatParticipantsChangedEventArgs multipartyChatParticipantsChangedEventArgs)
        {
			// Event raisers raise the event on event handler, thus not queuing in the event raising queue.
			EventUtilities.SafeRaise(this, ref MultipartyChatParticipantsChanged, multipartyChatParticipantsChangedEventArgs);
        }

        /// <summary>
        /// Event handler which handles a multiparty chat being joined.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="multipartyChatJoinedEventArgs">The multiparty chat joined data.</param>
		private void OnMultipartyChatJoined(object sender, MultipartyChatJoinedEventArgs multipartyChatJoinedEventArgs)
        {
			// Event raisers raise the event on event handler, thus not queuing in the event raising queue.
			EventUtilities.SafeRaise(this, ref MultipartyChatJoined, multipartyChatJoinedEventArgs);
        }

		/// <summary>
		/// Event handler which handles the lobby being entered in a multiparty chat.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="multipartyChatLobbyEnteredEventArgs">The lobby entered event data.</param>
		private void OnMultipartyChatLobbyEntered(object sender, MultipartyChatLobbyEnteredEventArgs multipartyChatLobbyEnteredEventArgs)
		{
			// Event raisers raise the event on event handler, thus not queuing in the event raising queue.
			EventUtilities.SafeRaise(this, ref MultipartyChatLobbyEntered, multipartyChatLobbyEnteredEventArgs);
		}

		/// <summary>
		/// Event handler which handles receiving an invitation to a multiparty chat.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="multipartyChatInvitationReceivedEventArgs">The multiparty chat invitation received data.</param>
		private void OnMultipartyChatInvitationReceived(object sender, MultipartyChatInvitationReceivedEventArgs multipartyChatInvitationReceivedEventArgs)
		{
			// Event raisers raise the event on event handler, thus not queuing in the event raising queue.
			EventUtilities.SafeRaise(this, ref MultipartyChatInvitationReceived, multipartyChatInvitationReceivedEventArgs);
		}

		/// <summary>
		/// Event handler which handles the local endpoint electing to escalate from a private chat to a multiparty chat.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="multipartyChatEscalationStartedEventArgs">The escalation started data.</param>
		private void OnMultipartyChatEscalationStarted(object sender, MultipartyChatEscalationStartedEventArgs multipartyChatEscalationStartedEventArgs)
		{
			// Event raisers raise the event on event handler, thus not queuing in the event raising queue.
			EventUtilities.SafeRaise(this, ref MultipartyChatEscalationStarted, multipartyChatEscalationStartedEventArgs);
		}

        /// <summary>
        /// Event handler which handles changes in the composing state of remote participants in a multiparty chat.
        /// </summary>
        /// <param name="sender">The <see cref="object"/> representing the sender of the event.</param>
        /// <param name="composingStateChangedEventArgs">The <see cref="ComposingStateChangedEventArgs"/> representing the event information to respond to.</param>
		private void OnMultipartyChatRemoteComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
			// Event raisers raise the event on event handler, thus not queuing in the event raising queue.
			EventUtilities.SafeRaise(this, ref ComposingStateChanged, composingStateChangedEventArgs);
        }

        /// <summary>
        /// Event handler which handles ICE servers configuration changes.
        /// </summary>
        /// <param name="sender">The <see cref="object"/> representing the sender of the event.</param>
        /// <param name="iceServersConfigurationUpdatedEventArgs">The <see cref="IceServersConfigurationChangedEventArgs"/> representing the event information to respond to.</param>
        private void OnIceServersTokenRefreshed(object sender, IceServersConfigurationChangedEventArgs iceServersConfigurationUpdatedEventArgs)
        {
			// Event raisers raise the event on event handler, thus not queuing in the event raising queue.
			EventUtilities.SafeRaise(this, ref IceServersConfigurationChanged, iceServersConfigurationUpdatedEventArgs);
        }

        /// <summary>
        /// Unregisters all event handlers.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            privateConversationAggregateManager.IncomingChatStateChanged -= OnIncomingChatStateChanged;
            privateConversationAggregateManager.ComposingStateChanged -= OnComposingStateChanged;
            privateConversationAggregateManager.MessageReceived -= OnMessageReceived;
            privateConversationAggregateManager.CallAnswerReceived -= OnCallAnswerReceived;
            privateConversationAggregateManager.CallOfferReceived -= OnCallOfferReceived;
			privateConversationAggregateManager.CallEnded -= OnCallEnded;
			privateConversationAggregateManager.IncomingCallReceived -= OnIncomingCallReceived;

            groupManager.MessageReceived -= OnMessageReceived;
            groupManager.GroupPropertiesChanged -= OnGroupPropertiesChanged;
            groupManager.GroupParticipantsChanged -= OnGroupParticipantsChanged;
            groupManager.GroupParticipantPrivilegeChanged -= OnGroupParticipantPrivilegeChanged;
            groupManager.GroupKicked -= OnGroupKicked;

			multipartyConversationManager.MessageReceived -= OnMessageReceived;
			multipartyConversationManager.MultipartyChatEnded -= OnMultipartyChatEnded;
			multipartyConversationManager.MultipartyChatInvitationReceived -= OnMultipartyChatInvitationReceived;
			multipartyConversationManager.MultipartyChatJoined -= OnMultipartyChatJoined;
			multipartyConversationManager.MultipartyChatEscalationStarted -= OnMultipartyChatEscalationStarted;
			multipartyConversationManager.MultipartyChatParticipantsChanged -= OnMultipartyChatParticipantsChanged;
            multipartyConversationManager.MultipartyChatRemoteComposingStateChanged -= OnMultipartyChatRemoteComposingStateChanged;
            multipartyConversationManager.MultipartyChatLobbyEntered -= OnMultipartyChatLobbyEntered;
			multipartyConversationManager.CallAnswerReceived -= OnCallAnswerReceived;
			multipartyConversationManager.CallOfferReceived -= OnCallOfferReceived;
			multipartyConversationManager.CallEnded -= OnCallEnded;
			multipartyConversationManager.ActiveModalitiesChanged -= OnMultipartyChatActiveModalitiesChanged;
            multipartyConversationManager.ParticipantModalitiesChanged -= OnParticipantModalitiesChanged;

            subscriberNotificationManager.SubscriberNotificationReceived -= OnSubscriberNotificationReceived;
            preferredEndpointManager.ActiveEndpointChanged -= OnActiveEndpointChanged;

            localPresenceObserver.LocalUserMetadataReceived -= OnLocalUserMetadataReceived;
            remotePresenceManager.UserMetadataReceived -= OnRemoteUserMetadataReceived;
            remotePresenceManager.UserSubscriptionFailed -= OnRemoteUserSubscriptionFailed;

            preferencesManager.ContactAdded -= OnContactAdded;
            preferencesManager.ContactRemoved -= OnContactRemoved;
            preferencesManager.GroupAdded -= OnGroupAdded;
            preferencesManager.GroupMarkedAsRead -= OnGroupMarkedAsRead;
            preferencesManager.GroupRemoved -= OnGroupRemoved;
            preferencesManager.FilterAdded -= OnFilterAdded;
            preferencesManager.FilterUpdated -= OnFilterUpdated;
            preferencesManager.FilterRemoved -= OnFilterRemoved;
            preferencesManager.InvitationReceived -= OnInvitationReceived;
            preferencesManager.InvitationMarkedAsRead -= OnInvitationMarkedAsRead;

            sessionManager.Disconnected -= OnDisconnected;

            iceServersTokenRefresher.IceServersTokenRefreshed -= OnIceServersTokenRefreshed;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler which handles receiving metadata of the local user.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="userMetadataReceivedEventArgs">The user metadata (e.g. status, note, etc.) specified by the event.</param>
		private void OnLocalUserMetadataReceived(object sender, UserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            RaiseEvent(UserMetadataReceived, userMetadataReceivedEventArgs);
        }

        /// <summary>
        /// Event handler invoked when the permission for setting the user photo has changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="setUserPhotoPermissionUpdatedEventArgs">The updated permission for setting the user photo.</param>
        private void OnSetUserPhotoPermissionChanged(object sender, SetUserPhotoPermissionChangedEventArgs setUserPhotoPermissionUpdatedEventArgs)
        {
            RaiseEvent(SetUserPhotoPermissionChanged, setUserPhotoPermissionUpdatedEventArgs);
	    }

		/// <summary>
		/// Invoked when an invitation has been marked as read.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="invitationMarkedAsReadEventArgs">The invitation marked as read.</param>
		private void OnInvitationMarkedAsRead(object sender, InvitationMarkedAsReadEventArgs invitationMarkedAsReadEventArgs)
		{
			RaiseEvent(InvitationMarkedAsRead, invitationMarkedAsReadEventArgs);
		}

		/// <summary>
		/// Invoked when an invitation is received.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="invitationReceivedEventArgs">The information about the invitation received.</param>
		private void OnInvitationReceived(object sender, InvitationReceivedEventArgs invitationReceivedEventArgs)
		{
			RaiseEvent(InvitationReceived, invitationReceivedEventArgs);
		}

		/// <summary>
		/// Invoked when a filter is updated.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="filterUpdatedEventArgs">Information about the updated filter.</param>
		private void OnFilterUpdated(object sender, FilterUpdatedEventArgs filterUpdatedEventArgs)
		{
			RaiseEvent(FilterUpdated, filterUpdatedEventArgs);
		}

		/// <summary>
		/// Invoked when a filter is removed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="filterRemovedEventArgs">Information about the removed filter.</param>
		private void OnFilterRemoved(object sender, FilterRemovedEventArgs filterRemovedEventArgs)
		{
			RaiseEvent(FilterRemoved, filterRemovedEventArgs);
		}

		/// <summary>
		/// Invoked when a filter is added.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="filterAddedEventArgs">Information about the added filter.</param>
	    private void OnFilterAdded(object sender, FilterAddedEventArgs filterAddedEventArgs)
	    {
			RaiseEvent(FilterAdded, filterAddedEventArgs);
		}

		/// <summary>
		/// Invoked when a group is marked as read.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="groupMarkedAsReadEventArgs">Information about the group marked as read.</param>
		private void OnGroupMarkedAsRead(object sender, GroupMarkedAsReadEventArgs groupMarkedAsReadEventArgs)
		{
			RaiseEvent(GroupMarkedAsRead, groupMarkedAsReadEventArgs);
		}

		/// <summary>
		/// Event handler which handles the case when local user's group list is modified.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="groupRemovedEventArgs">The group removed information.</param>
		private void OnGroupRemoved(object sender, GroupRemovedEventArgs groupRemovedEventArgs)
		{
			RaiseEvent(GroupRemoved, groupRemovedEventArgs);
		}

		/// <summary>
		/// Event handler which handles the case when local user's group list is modified.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
        /// <param name="groupAddedEventArgs">The group added information.</param>
        private void OnGroupAdded(object sender, GroupAddedEventArgs groupAddedEventArgs)
        {
			RaiseEvent(GroupAdded, groupAddedEventArgs);
        }

		/// <summary>
        /// Event handler which handles the case when local user's contact list is modified.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
		/// <param name="contactRemovedEventArgs">The contact removed information.</param>
        private void OnContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
        {
			RaiseEvent(ContactRemoved, contactRemovedEventArgs);
        }

        /// <summary>
        /// Event handler which handles the case when local user's contact list is modified.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
		/// <param name="contactAddedEventArgs">The contact added information.</param>
        private void OnContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
        {
			RaiseEvent(ContactAdded, contactAddedEventArgs);
        }

        /// <summary>
        /// Event handler which handles the case when we receive remote user metadata.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="userMetadataReceivedEventArgs">The user metadata event data.</param>
        private void OnRemoteUserMetadataReceived(object sender, UserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            RaiseEvent(UserMetadataReceived, userMetadataReceivedEventArgs);
        }
        
        /// <summary>
        /// Event handler which handles the case when we are notified of a failed user subscription request.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="userSubscriptionFailedEventArgs">The user subscription failed event data.</param>
        private void OnRemoteUserSubscriptionFailed(object sender, UserSubscriptionFailedEventArgs userSubscriptionFailedEventArgs)
        {
            RaiseEvent(UserSubscriptionFailed, userSubscriptionFailedEventArgs);
        }

        /// <summary>
        /// Event handler which handles changes in the composing state of remote participants in a private chat.
        /// </summary>
        /// <param name="sender">The <see cref="object"/> representing the sender of the event.</param>
        /// <param name="composingStateChangedEventArgs">The <see cref="ComposingStateChangedEventArgs"/> representing the event information to respond to.</param>
        private void OnComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            RaiseEvent(ComposingStateChanged, composingStateChangedEventArgs);
        }

        /// <summary>
        /// Event handler which handles receiving a message.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="messageReceivedEventArgs">The message received event data.</param>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            RaiseEvent(MessageReceived, messageReceivedEventArgs);
        }

	    /// <summary>
		/// Event handler which handles multiparty chats ending.
	    /// </summary>
	    /// <param name="sender">The sender of the event.</param>
		/// <param name="multipartyChatEndedEventArgs">The multiparty chat ended data.</param>
		private void OnMultipartyChatEnded(object sender, MultipartyChatEndedEventArgs multipartyChatEndedEventArgs)
	    {
			RaiseEvent(MultipartyChatEnded, multipartyChatEndedEventArgs);
	    }

        /// <summary>
		/// Event handler which handles changes in the state of incoming chats.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
		/// <param name="incomingChatStateChangedEventArgs">The incoming chat state changed data.</param>
		private void OnIncomingChatStateChanged(object sender, IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs)
        {
			RaiseEvent(IncomingChatStateChanged, incomingChatStateChangedEventArgs);
        }

        /// <summary>
        /// Event handler invoked when a disconnection occurs.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="disconnectedEventArgs">The disconnection event information.</param>
        private void OnDisconnected(object sender, DisconnectedEventArgs disconnectedEventArgs)
        {
			// Cancel all async operations
			asyncOperationBuffer.CancelAll(true /* throwException */);

			RaiseEvent(Disconnected, disconnectedEventArgs);
        }

        /// <summary>
        /// Event handler which handles when the properties of a group chat is changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
		/// <param name="groupPropertiesChangedEventArgs">The group properties changed data.</param>
		private void OnGroupPropertiesChanged(object sender, GroupPropertiesChangedEventArgs groupPropertiesChangedEventArgs)
		{
			RaiseEvent(GroupPropertiesChanged, groupPropertiesChangedEventArgs);
		}

	    /// <summary>
		/// Event handler which handles people joining or leaving a group chat.
	    /// </summary>
	    /// <param name="sender">The sender of the event.</param>
	    /// <param name="participantChangedEventArgs">The group participants changed information.</param>
		private void OnGroupParticipantsChanged(object sender, GroupParticipantChangedEventArgs participantChangedEventArgs)
		{
			RaiseEvent(GroupParticipantsChanged, participantChangedEventArgs);
		}

		/// <summary>
		/// Event handler which handles when the member's privilege is changed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="participantPrivilegeChangedEventArgs">The group participant privilege changed information.</param>
		private void OnGroupParticipantPrivilegeChanged(object sender, GroupParticipantPrivilegeChangedEventArgs participantPrivilegeChangedEventArgs)
        {
			RaiseEvent(GroupParticipantPrivilegeChanged, participantPrivilegeChangedEventArgs);
        }

        /// <summary>
		/// Event handler which handles the case when group session is closed by server for some reason.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
		/// <param name="groupKickedEventArgs">The group kicked information.</param>
		private void OnGroupKicked(object sender, GroupKickedEventArgs groupKickedEventArgs)
        {
			RaiseEvent(GroupSessionKicked, groupKickedEventArgs);
        }

        /// <summary>
        /// Event handler which handles received notification from a subscriber.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
		/// <param name="subscriberNotificationEventArgs">The subscriber notification data.</param>
		private void OnSubscriberNotificationReceived(object sender, SubscriberNotificationEventArgs subscriberNotificationEventArgs)
		{
			RaiseEvent(SubscriberNotificationReceived, subscriberNotificationEventArgs);
		}

		/// <summary>
		/// Event handler which handles when the active endpoint is changed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="eventArgs">The event arguments.</param>
		private void OnActiveEndpointChanged(object sender, ActiveEndpointChangedEventArgs eventArgs)
		{
			RaiseEvent(ActiveEndpointChanged, eventArgs);
		}

		/// <summary>
		/// Event handler which handles receiving a call answer.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="eventArgs">The event data.</param>
		private void OnCallAnswerReceived(object sender, CallAnswerReceivedEventArgs eventArgs)
		{
			RaiseEvent(CallAnswerReceived, eventArgs);
		}

		/// <summary>
		/// Event handler which handles receiving a call offer.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="eventArgs">The event data.</param>
		private void OnCallOfferReceived(object sender, CallOfferReceivedEventArgs eventArgs)
		{
			RaiseEvent(CallOfferReceived, eventArgs);
		}

		/// <summary>
		/// Event handler which handles when a call is ended.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="eventArgs">The event data.</param>
		private void OnCallEnded(object sender, CallEndedEventArgs eventArgs)
		{
			RaiseEvent(CallEnded, eventArgs);
		}

		/// <summary>
		/// Event handler which handles when the multiparty chat active modalities have changed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="eventArgs">The event data.</param>
		private void OnMultipartyChatActiveModalitiesChanged(object sender, MultipartyChatActiveModalitiesChangedEventArgs eventArgs)
		{
			RaiseEvent(MultipartyChatActiveModalitiesChanged, eventArgs);
		}

		/// <summary>
		/// Event handler which handles receiving an incoming call.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="eventArgs">The event data.</param>
		private void OnIncomingCallReceived(object sender, IncomingCallReceivedEventArgs eventArgs)
		{
			RaiseEvent(IncomingCallReceived, eventArgs);
		}

        /// <summary>
        /// Event handler which handles when a participant's modalities have changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void OnParticipantModalitiesChanged(object sender, MultipartyChatParticipantModalitiesChangedEventArgs eventArgs)
        {
	        RaiseEvent(MultipartyChatParticipantModalitiesChanged, eventArgs);
        }

        #endregion

        /// <summary>
        /// Raises the event identified by the given event.
        /// </summary>
        /// <typeparam name="TEventArgs">The <see cref="Type"/> representing the event arguments underlying the <paramref name="eventDelegate"/>.</typeparam>
        /// <param name="eventDelegate">The <see cref="EventHandler{TEventArgs}"/> representing the event itself.</param>
        /// <param name="eventArgs">Event information to register with the event.</param>
        private void RaiseEvent<TEventArgs>(EventHandler<TEventArgs> eventDelegate, TEventArgs eventArgs)
            where TEventArgs : EventArgs
        {
            // Avoid slower queued event raising if we have nothing in the queue at present
            if (eventRaisingQueue.IsRunning && eventRaisingQueue.Length == 0)
				EventUtilities.SafeRaise(this, ref eventDelegate, eventArgs);
            else
				eventRaisingQueue.Enqueue(this, () => eventDelegate, eventArgs);
        }

        /// <summary>
        /// Asserts the connection with server has been established.
        /// </summary>
        private void AssertSessionConnected()
        {
            if (sessionManager.SessionState != UcmaConnectorSessionState.Connected)
                throw new InvalidOperationException("The connection to the underlying chat system is not established.");
        }
    }
}
