namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Claims;
    using System.Threading;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors.Search;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Filters;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Collaboration.Model.Invitations;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Collaboration.Model.Presence;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Simple base implementation of <see cref="IShimmableConnector"/> that passes through all method calls by
    /// default. Requires to be overridden in order to be meaningful.
    /// </summary>
    public abstract class AbstractDecoratorConnector : IShimmableConnector
    {
        /// <summary>
        /// The disposal flag.
        /// </summary>
        private readonly DisposalFlag disposalFlag;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractDecoratorConnector"/> class.
        /// </summary>
        /// <param name="connector">The base connector instance.</param>
        /// <param name="instanceName">The name of the instance, can be null.</param>
        protected AbstractDecoratorConnector(IShimmableConnector connector, string instanceName)
        {
            // The wrapped connector is checked first because RegisterEventHandlers dereferences it
            // immediately. A null would otherwise fail there with a less helpful exception.
            AssertionHelper.NotNull(connector, nameof(connector));

            // The flag must exist before any forwarded call can reach AssertNotDisposed.
            // instanceName may be null.
            this.disposalFlag = new DisposalFlag(instanceName);

            this.Connector = connector;

            // Subscribing here means the virtual handlers are live before a derived constructor
            // body has run. An event the wrapped connector raises from another thread at that
            // point reaches overrides whose fields are not yet set.
            this.RegisterEventHandlers();
        }

        /// <summary>
        /// Gets fired when the incoming chat state has changed to reflect in general terms whether someone is
        /// typing.
        /// </summary>
        public event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;

        /// <summary>
        /// Gets fired when the composing state changes for a particular user in a chat.
        /// </summary>
        public event EventHandler<ComposingStateChangedEventArgs> ComposingStateChanged;

        /// <summary>
        /// Raised when a group's properties change.
        /// </summary>
        public event EventHandler<GroupPropertiesChangedEventArgs> GroupPropertiesChanged;

        /// <summary>
        /// Gets fired when the local user is kicked out of a particular group session.
        /// </summary>
        public event EventHandler<GroupKickedEventArgs> GroupSessionKicked;

        /// <summary>
        /// Gets fired when a message is received from the remote side.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Gets fired when one or more of a group participant's privileges are changed.
        /// </summary>
        public event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged;

        /// <summary>
        /// Gets fired when participants are added or removed from a particular group.
        /// </summary>
        public event EventHandler<GroupParticipantChangedEventArgs> GroupParticipantsChanged;

        /// <summary>
        /// Gets fired when a particular user's metadata has been received.
        /// </summary>
        public event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;

        /// <summary>
        /// Gets fired when there is a failure while subscribing for user presence.
        /// </summary>
        public event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;

        /// <summary>
        /// Gets fired when a contact is added.
        /// </summary>
        public event EventHandler<ContactAddedEventArgs> ContactAdded;

        /// <summary>
        /// Gets fired when a contact is removed.
        /// </summary>
        public event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        /// <summary>
        /// Gets fired when a group is added.
        /// </summary>
        public event EventHandler<GroupAddedEventArgs> GroupAdded;

        /// <summary>
        /// Gets fired when a group is removed.
        /// </summary>
        public event EventHandler<GroupRemovedEventArgs> GroupRemoved;

        /// <summary>
        /// Gets fired when a group is marked as read.
        /// </summary>
        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;

        /// <summary>
        /// Gets fired when a filter is added.
        /// </summary>
        public event EventHandler<FilterAddedEventArgs> FilterAdded;

        /// <summary>
        /// Gets fired when a filter is removed.
        /// </summary>
        public event EventHandler<FilterRemovedEventArgs> FilterRemoved;

        /// <summary>
        /// Gets fired when a filter is updated.
        /// </summary>
        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated;

        /// <summary>
        /// Gets fired when an invitation is received.
        /// </summary>
        public event EventHandler<InvitationReceivedEventArgs> InvitationReceived;

        /// <summary>
        /// Gets fired when the invitation has been marked as read.
        /// </summary>
        public event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        /// <summary>
        /// Gets fired when the connection with the underlying network drops for some reason.
        /// </summary>
        public event EventHandler<DisconnectedEventArgs> Disconnected;

        /// <summary>
        /// Gets fired when a change to the local user's subscribers has been detected.
        /// </summary>
        public event EventHandler<SubscriberNotificationEventArgs> SubscriberNotificationReceived;

        /// <summary>
        /// Gets fired when the local user joins a multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatJoinedEventArgs> MultipartyChatJoined;

        /// <summary>
        /// Gets fired when the local user has left a multiparty chat or the multiparty chat has been ended.
        /// </summary>
        public event EventHandler<MultipartyChatEndedEventArgs> MultipartyChatEnded;

        /// <summary>
        /// Gets fired when an invitation has been received for the local user to join a multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatInvitationReceivedEventArgs> MultipartyChatInvitationReceived;

        /// <summary>
        /// Gets fired when the local user successfully joins the lobby of a multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatLobbyEnteredEventArgs> MultipartyChatLobbyEntered;

        /// <summary>
        /// Gets fired when the participants in a multiparty chat have changed.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantsChangedEventArgs> MultipartyChatParticipantsChanged;

        /// <summary>
        /// Gets fired when the modalities supported by participants in a multiparty chat have changed.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs>
                                 MultipartyChatParticipantModalitiesChanged;

        /// <summary>
        /// Gets fired when a multiparty chat escalation has started.
        /// </summary>
        public event EventHandler<MultipartyChatEscalationStartedEventArgs> MultipartyChatEscalationStarted;

        /// <summary>
        /// Gets fired when the set of active multiparty chat modalities has changed.
        /// </summary>
        public event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> MultipartyChatActiveModalitiesChanged;

        /// <summary>
        /// Gets fired when other side has initiated a call.
        /// </summary>
        public event EventHandler<IncomingCallReceivedEventArgs> IncomingCallReceived;

        /// <summary>
        /// Gets fired when a call has ended.
        /// </summary>
        public event EventHandler<CallEndedEventArgs> CallEnded;

        /// <summary>
        /// Gets fired when a call answer was received.
        /// </summary>
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        /// <summary>
        /// Gets fired when a call offer was received.
        /// </summary>
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        /// <summary>
        /// Gets fired when ICE servers configuration has changed.
        /// </summary>
        public event EventHandler<IceServersConfigurationChangedEventArgs> IceServersConfigurationChanged;

        /// <summary>
        /// Gets fired when the local user's endpoint becomes active or inactive.
        /// </summary>
        public event EventHandler<ActiveEndpointChangedEventArgs> ActiveEndpointChanged;

        /// <summary>
        /// Raised when the user is granted or loses permission to set their photo. 
        /// </summary>
        public event EventHandler<SetUserPhotoPermissionChangedEventArgs> SetUserPhotoPermissionChanged;

        /// <summary>
        /// Gets fired when the global group alias associated with a group has changed.
        /// </summary>
        public event EventHandler<GroupAliasChangedEventArgs> GroupAliasChanged;

        /// <summary>
        /// Gets fired when the local user group alias associated with a group has changed.
        /// </summary>
        public event EventHandler<LocalUserGroupAliasChangedEventArgs> LocalUserGroupAliasChanged;

        /// <summary>
        /// Gets the supported modalities.
        /// </summary>
        public virtual SupportedModalities SupportedModalities => this.Connector.SupportedModalities;

        /// <summary>
        /// Gets the local user ID.
        /// </summary>
        public string LocalUserId => this.Connector.LocalUserId;

        /// <summary>
        /// Gets the group ID prefix, which is a character always included in group IDs that can be used to
        /// distinguish group IDs from user IDs for backends where the ID space is shared.
        /// </summary>
        public virtual string GroupIdPrefix => this.Connector.GroupIdPrefix;

        /// <summary>
        /// Gets the user ID prefix, which is a character always included in user IDs that can be used to
        /// distinguish user IDs from group IDs for backends where the ID space is shared.
        /// </summary>
        public virtual string UserIdPrefix => this.Connector.UserIdPrefix;

        /// <summary>
        /// Gets the base connector.
        /// </summary>
        protected IShimmableConnector Connector { get; }

        /// <summary>
        /// Disposes of this connector.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed once disposal has run, so a finalizer in a derived type
            // does not repeat the work.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the message ID object from a message ID and a timestamp.
        /// </summary>
        /// <param name="messageId">The message ID.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <returns>The message ID object.</returns>
        public virtual IMessageId GetGroupMessageId(long messageId, DateTimeOffset timestamp)
        {
            // Each operation checks disposal first and then hands its arguments unchanged to the
            // wrapped connector. Validation and results are entirely those of the wrapped
            // connector. Derived types intercept by overriding the virtual members.
            this.AssertNotDisposed("get group message ID");

            return this.Connector.GetGroupMessageId(messageId, timestamp);
        }

        /// <summary>
        /// Gets the invitation ID as an object.
        /// </summary>
        /// <param name="invitationId">The numeric invitation ID.</param>
        /// <returns>The invitation ID object.</returns>
        public virtual IInvitationId GetInvitationId(int invitationId)
        {
            this.AssertNotDisposed("get invitation ID");

            return this.Connector.GetInvitationId(invitationId);
        }

        /// <summary>
        /// Gets the unique invitation ID for the specified invitation ID object.
        /// </summary>
        /// <param name="invitationId">The invitation ID.</param>
        /// <returns>The unique invitation Id.</returns>
        public virtual int GetUniqueInvitationId(IInvitationId invitationId)
        {
            this.AssertNotDisposed("get unique invitation ID");

            return this.Connector.GetUniqueInvitationId(invitationId);
        }

        /// <summary>
        /// Gets a unique message ID from a message ID object.
        /// </summary>
        /// <param name="messageId">The message ID.</param>
        /// <returns>The unique message Id.</returns>
        public virtual long GetUniqueMessageId(IMessageId messageId)
        {
            this.AssertNotDisposed("get unique message ID");

            return this.Connector.GetUniqueMessageId(messageId);
        }

        /// <summary>
        /// Gets a message's timestamp from its message ID.
        /// </summary>
        /// <param name="messageId">The message ID.</param>
        /// <returns>The timestamp.</returns>
        public virtual DateTimeOffset GetTimestamp(IMessageId messageId)
        {
            this.AssertNotDisposed("get timestamp");

            return this.Connector.GetTimestamp(messageId);
        }

        /// <summary>
        /// Logs the local user on to the specified connection to enable them to operate on that connection.
        /// </summary>
        /// <param name="claimsIdentity">The client data to be used to log on.</param>
        /// <param name="presenceState">The presence to be set along with the local user's log on event.</param>
        /// <returns>Log on response data specific to that connection.</returns>
        public virtual Task<LogOnResult> LogOnAsync(ClaimsIdentity claimsIdentity, PresenceState? presenceState)
        {
            this.AssertNotDisposed("log on");

            // The returned task is the wrapped connector's own task, unawaited. Its exceptions and
            // cancellation surface to the caller exactly as the wrapped connector produces them.
            return this.Connector.LogOnAsync(claimsIdentity, presenceState);
        }

        /// <summary>
        /// Logs the local user off from the specified connection to disallow them from operating on that 
        /// connection.
        /// </summary>
        /// <returns>The awaitable task.</returns>
        public virtual Task LogOffAsync()
        {
            this.AssertNotDisposed("log off");
            return this.Connector.LogOffAsync();
        }

        /// <summary>
        /// Gets the type of the chat specified by the chat ID.
        /// </summary>
        /// <param name="chatId">The chat ID.</param>
        /// <returns>The chat type.</returns>
        public virtual ChatType GetChatType(string chatId)
        {
            this.AssertNotDisposed("get chat type");

            return this.Connector.GetChatType(chatId);
        }

        /// <summary>
        /// Gets the maximum length of messages which can be sent on this connection for the specified chat ID.
        /// </summary>
        /// <param name="chatType">The chat type.</param>
        /// <returns>The maximum message length.</returns>
        public virtual MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType)
        {
            this.AssertNotDisposed("get max message length");

            return this.Connector.GetMaxMessageLength(chatType);
        }

        /// <summary>
        /// Gets the maximum length of stories which can be sent on this connection for the specified group 
        /// type.
        /// </summary>
        /// <param name="chatType">The group type.</param>
        /// <returns>The maximum story length.</returns>
        public virtual MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType)
        {
            this.AssertNotDisposed("get max story length");

            return this.Connector.GetMaxStoryLength(chatType);
        }

        /// <summary>
        /// Gets the length of a message in the units used by this connector for the specified chat ID.
        /// </summary>
        /// <param name="chatType">The chat type.</param>
        /// <param name="messageContent">The message content.</param>
        /// <returns>The message length.</returns>
        public virtual int GetMessageLength(ChatType chatType, IMessageContent messageContent)
        {
            this.AssertNotDisposed("get message length");

            return this.Connector.GetMessageLength(chatType, messageContent);
        }

        /// <summary>
        /// Searches the chat history.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="progressHandler">The progress handler which is used to provide intermediate notifications 
        /// (such as results) of the search in an incremental fashion and which the caller may use to perform 
        /// actions on the UI thread (e.g. displaying those results).</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task to perform a get users operation on which several peek, 
        /// 'range determination' and resumption-related operations can be performed as desired. You can also 
        /// cancel the operation using the task's cancellation source.</returns>
        public virtual Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchHistoryAsync(
            HistorySearchOptions options,
            IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler,
            CancellationToken cancellationToken)
        {
            this.AssertNotDisposed("search chat history");

            // The progress handler and cancellation token go to the wrapped connector as given.
            // Incremental results are reported by that connector and not by this class.
            return this.Connector.SearchHistoryAsync(options, progressHandler, cancellationToken);
        }

        /// <summary>
        /// Asynchronously gets the chat ID for the specified chat name.
        /// </summary>
        /// <param name="chatName">The name of the chat.</param>
        /// <param name="chatType">Type of the chat.</param>
        /// <returns>The awaitable task which returns the chat ID.</returns>
        public virtual Task<string> GetChatIdAsync(string chatName, ChatType chatType)
        {
            this.AssertNotDisposed("get chat ID");

            return this.Connector.GetChatIdAsync(chatName, chatType);
        }

        /// <summary>
        /// Asynchronously gets the group metadata for the specified group.
        /// </summary>
        /// <param name="groupId">The group ID.</param>
        /// <returns>The awaitable task which returns the group metadata.</returns>
        public virtual Task<IEnumerable<IGroupMetadata>> GetGroupMetadataAsync(string groupId)
        {
            this.AssertNotDisposed("get group metadata");

            return this.Connector.GetGroupMetadataAsync(groupId);
        }

        /// <summary>
        /// Asynchronously gets the chat history for the specified chat.
        /// </summary>
        /// <param name="chatId">The chat ID.</param>
        /// <param name="messageCount">The message count.</param>
        /// <returns>The awaitable task which returns the chat history.</returns>
        public virtual Task<IEnumerable<IMessage>> GetChatHistoryAsync(string chatId, int messageCount)
        {
            this.AssertNotDisposed("get chat history");

            return this.Connector.GetChatHistoryAsync(chatId, messageCount);
        }

        /// <summary>
        /// Asynchronously joins a group.
        /// </summary>
        /// <param name="groupId">The group ID.</param>
        /// <returns>
        /// The awaitable task to indicate the result.
        /// </returns>
        public virtual Task<JoinGroupResult> JoinGroupAsync(string groupId)
        {
            this.AssertNotDisposed("join group");

            return this.Connector.JoinGroupAsync(groupId);
        }

        /// <summary>
        /// Asynchronously leaves a group.
        /// </summary>
        /// <param name="groupId">The group ID.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task LeaveGroupAsync(string groupId)
        {
            this.AssertNotDisposed("leave group");

            return this.Connector.LeaveGroupAsync(groupId);
        }

        /// <summary>
        /// Asynchronously sends a message.
        /// </summary>
        /// <param name="chatId">The chat ID.</param>
        /// <param name="message">The message content.</param>
        /// <returns>
        /// The awaitable task which returns the sent message.
        /// </returns>
        public virtual Task<IMessage> SendMessageAsync(string chatId, IMessageContent message)
        {
            this.AssertNotDisposed("send message");

            return this.Connector.SendMessageAsync(chatId, message);
        }

        /// <summary>
        /// Asynchronously sends a message.
        /// </summary>
        /// <param name="chatId">The chat ID.</param>
        /// <param name="message">The message content.</param>
        /// <param name="metadata">The metadata to send along with the message.</param>
        /// <returns>The awaitable task which returns the sent message.</returns>
        public virtual Task<IMessage> SendMessageAsync(string chatId, IMessageContent message, IEnumerable<IMessageMetadata> metadata)
        {
            this.AssertNotDisposed("send message");

            return this.Connector.SendMessageAsync(chatId, message, metadata);
        }

        /// <summary>
        /// Notifies the remote side that the local user is composing a message.
        /// </summary>
        /// <param name="chatId">The chat/conversation to send the notification to.</param>
        public void NotifyComposing(string chatId)
        {
            this.AssertNotDisposed("notify composing");

            // This member is not virtual, so derived decorators cannot intercept composing
            // notifications. They always go straight to the wrapped connector.
            this.Connector.NotifyComposing(chatId);
        }

        /// <summary>
        /// Notifies the remote side that the local user is no longer composing a message.
        /// </summary>
        /// <param name="chatId">The chat/conversation to send the notification to.</param>
        public void NotifyNotComposing(string chatId)
        {
            this.AssertNotDisposed("notify not composing");

            this.Connector.NotifyNotComposing(chatId);
        }

        /// <summary>
        /// Closes the chat with the specified ID.
        /// </summary>
        /// <param name="chatId">The chat ID.</param>
        public virtual void CloseChat(string chatId)
        {
            this.AssertNotDisposed("close chat");

            this.Connector.CloseChat(chatId);
        }

        /// <summary>
        /// Asynchronously declines an incoming chat request.
        /// </summary>
        /// <param name="request">The request ID.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task DeclineChatRequestAsync(IRequestId request)
        {
            this.AssertNotDisposed("decline chat request this instance has been disposed.");

            return this.Connector.DeclineChatRequestAsync(request);
        }

        /// <summary>
        /// Asynchronously accepts an incoming chat request.
        /// </summary>
        /// <param name="request">The request ID.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task AcceptChatRequestAsync(IRequestId request)
        {
            this.AssertNotDisposed("accept chat request this instance has been disposed.");

            return this.Connector.AcceptChatRequestAsync(request);
        }

        /// <summary>
        /// Subscribes to the specified users' presence information.
        /// </summary>
        /// <param name="userIds">The user IDs to subscribe to.</param>
        /// <param name="subscriptionMode">The subscription mode - whether to granularly add/remove or to 
        /// replace the entire set of subscribed users.</param>
        /// <returns>Task indicating the presence information is properly received.</returns>
        public virtual Task SubscribeUsersAsync(IEnumerable<string> userIds, SubscriptionMode subscriptionMode)
        {
            this.AssertNotDisposed("subscribe users");

            return this.Connector.SubscribeUsersAsync(userIds, subscriptionMode);
        }

        /// <summary>
        /// Asynchronously gets user(s)' metadata.
        /// </summary>
        /// <param name="userIds">The user IDs.</param>
        /// <param name="progressHandler">The progress handler which is used to provide intermediate notifications 
        /// (such as results) of the get user metadata operation in an incremental fashion and which the caller 
        /// may use to perform actions on the UI thread (e.g. displaying those results).</param>
        /// <returns>A task to perform a get users operation on which several peek, 
        /// 'range determination' and resumption-related operations can be performed as desired.</returns>
        public Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetUserMetadataAsync(
            IEnumerable<string> userIds,
            IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler)
        {
            this.AssertNotDisposed("get user metadata");

            // Not virtual, so a derived decorator cannot change how user metadata is fetched.
            return this.Connector.GetUserMetadataAsync(userIds, progressHandler);
        }

        /// <summary>
        /// Asynchronously searches for user(s).
        /// </summary>
        /// <param name="searchTerm">The search parameters.</param>
        /// <param name="progressHandler">The progress handler which is used to provide intermediate notifications 
        /// (such as results) of the search in an incremental fashion and which the caller may use to perform 
        /// actions on the UI thread (e.g. displaying those results).</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task to perform a search user operation on which several peek, 
        /// 'range determination' and resumption-related operations can be performed as desired. You can also 
        /// cancel the operation using the task's cancellation source.</returns>
        public Task<IncrementalOperationResult<string, User>> SearchUsersAsync(
            string searchTerm,
            IProgress<QueryProgressNotification<string, User>> progressHandler,
            CancellationToken cancellationToken)
        {
            // The search term is checked before disposal. A null term therefore reports an
            // argument failure even on a disposed instance.
            AssertionHelper.NotNull(searchTerm, nameof(searchTerm));
            this.AssertNotDisposed("search for user");

            return this.Connector.SearchUsersAsync(searchTerm, progressHandler, cancellationToken);
        }

        /// <summary>
        /// Asynchronously sets the presence state of this connection.
        /// </summary>
        /// <param name="presenceState">The presence state.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task SetPresenceAsync(PresenceState presenceState)
        {
            this.AssertNotDisposed("set presence");

            return this.Connector.SetPresenceAsync(presenceState);
        }

        /// <summary>
        /// Asynchronously sets the note of this connection.
        /// </summary>
        /// <param name="userNote">The note to set for this connection.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task SetNoteAsync(string userNote)
        {
            this.AssertNotDisposed("set presence");

            return this.Connector.SetNoteAsync(userNote);
        }

        /// <summary>
        /// Asynchronously resets the presence state of this connection.
        /// </summary>
        /// <returns>The awaitable task.</returns>
        public virtual Task ResetPresenceAsync()
        {
            this.AssertNotDisposed("reset presence");

            return this.Connector.ResetPresenceAsync();
        }

        /// <summary>
        /// Sets whether this connection represents a distinct active endpoint.
        /// </summary>
        /// <param name="isEndpointActive">Whether the local user's endpoint, which this session represents, is the
        /// active endpoint.</param>
        public virtual void SetActive(bool isEndpointActive)
        {
            this.AssertNotDisposed("reset presence");

            this.Connector.SetActive(isEndpointActive);
        }

        /// <summary>
        /// Asynchronously gets the dock.
        /// </summary>
        /// <param name="forceLatest">Whether to force the operation to retrieve the latest information from the 
        /// server and not from local cache.</param>
        /// <returns>The awaitable task which returns the dock.</returns>
        public virtual Task<IDockStructure> LoadDockAsync(bool forceLatest)
        {
            this.AssertNotDisposed("load dock");

            return this.Connector.LoadDockAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously gets the contact preferences for the groups a user has joined.
        /// </summary>
        /// <param name="forceLatest">Whether to force the operation to retrieve the latest information from the 
        /// server and not from local cache.</param>
        /// <returns>The awaitable task which returns the preferences for groups a user has joined.</returns>
        public virtual Task<IEnumerable<IGroupPreference>> LoadGroupPreferencesAsync(bool forceLatest)
        {
            this.AssertNotDisposed("load group preferences");

            return this.Connector.LoadGroupPreferencesAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously gets the invitation preferences for received invitations.
        /// </summary>
        /// <param name="forceLatest">Whether to force the operation to retrieve the latest information from the 
        /// server and not from local cache.</param>
        /// <returns>The awaitable task which returns the preferences for received invitations.</returns>
        public virtual Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            this.AssertNotDisposed("load invitations");

            return this.Connector.LoadInvitationsAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously gets the contact preferences.
        /// </summary>
        /// <param name="forceLatest">Whether to force the operation to retrieve the latest information from the 
        /// server and not from local cache.</param>
        /// <returns>The awaitable task which returns the contact preferences.</returns>
        public virtual Task<IEnumerable<IContactPreference>> LoadContactPreferencesAsync(bool forceLatest)
        {
            this.AssertNotDisposed("load contacts");

            return this.Connector.LoadContactPreferencesAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously gets the users' filters.
        /// </summary>
        /// <param name="forceLatest">Whether to force the operation to retrieve the latest information from the 
        /// server and not from local cache.</param>
        /// <returns>The awaitable task which returns the filters configured in the server.</returns>
        public virtual Task<IEnumerable<IFilterPreference>> LoadFilterPreferencesAsync(bool forceLatest)
        {
            this.AssertNotDisposed("load filters");

            return this.Connector.LoadFilterPreferencesAsync(forceLatest);
        }

        /// <summary>
        /// Asynchronously loads custom user preferences - preferences which are specific to the client 
        /// implementing the plugin.
        /// </summary>
        /// <param name="preferences">The custom preferences to load.</param>
        /// <param name="forceLatest">Whether to force the operation to retrieve the latest information from the 
        /// server and not from local cache.</param>
        /// <returns>The awaitable task which returns the custom preference values.</returns>
        public virtual Task<IDictionary<string, string>> LoadCustomPreferencesAsync(
            IEnumerable<string> preferences,
            bool forceLatest)
        {
            this.AssertNotDisposed("custom preferences");

            return this.Connector.LoadCustomPreferencesAsync(preferences, forceLatest);
        }

        /// <summary>
        /// Asynchronously adds groups.
        /// </summary>
        /// <param name="groups">The groups to add.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
        {
            this.AssertNotDisposed("add groups");

            return this.Connector.AddGroupsAsync(groups);
        }

        /// <summary>
        /// Asynchronously removes groups.
        /// </summary>
        /// <param name="groupIds">The IDs of the groups to remove.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task RemoveGroupsAsync(IEnumerable<string> groupIds)
        {
            this.AssertNotDisposed("remove groups");

            return this.Connector.RemoveGroupsAsync(groupIds);
        }

        /// <summary>
        /// Asynchronously marks a group as read, to clear the unread record count.
        /// </summary>
        /// <param name="updates">The updates representing the marking operation on groups.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
        {
            this.AssertNotDisposed("mark as read");

            return this.Connector.MarkAsReadAsync(updates);
        }

        /// <summary>
        /// Asynchronously marks invitations as read, to clear the new invitation count.
        /// </summary>
        /// <param name="lastReadInvitationId">The ID of the last invitation that was read.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task MarkInvitationsAsReadAsync(IInvitationId lastReadInvitationId)
        {
            this.AssertNotDisposed("mark invitations as read");

            return this.Connector.MarkInvitationsAsReadAsync(lastReadInvitationId);
        }

        /// <summary>
        /// Asynchronously submits a request of adding contacts. The caller passes in a progress handler and may 
        /// use it to perform actions on the progress of the request. The underlying connector client plugin 
        /// implements the specific operations, and it should use the progress handler to notify the caller 
        /// of any notable information on the progress of the operation.
        /// </summary>
        /// <param name="contacts">The contacts to add.</param>
        /// <param name="progressHandler">The progress handler which is used to provide intermediate notifications 
        /// (such as results) of the operation in an incremental fashion and which the caller
        /// may use to perform actions on the UI thread (e.g. displaying those results).</param>
        /// <returns>
        /// A task to perform query status-related operations on result set can be performed as desired.
        /// You can also cancel the operation using the task's cancellation source.
        /// </returns>
        public virtual Task<IncrementalOperationResult<string, IContactPreference>> AddContactsAsync(
            IEnumerable<IContactPreference> contacts,
            IProgress<QueryProgressNotification<string, IContactPreference>> progressHandler)
        {
            this.AssertNotDisposed("add contacts");

            return this.Connector.AddContactsAsync(contacts, progressHandler);
        }

        /// <summary>
        /// Asynchronously submits a request of removing contacts. The caller passes in a progress handler and may 
        /// use it to perform actions on the progress of the request. The underlying connector client plugin 
        /// implements the specific operations, and it should use the progress handler to notify the caller 
        /// of any notable information on the progress of the operation.
        /// </summary>
        /// <param name="contactIds">The contact IDs to remove.</param>
        /// <param name="progressHandler">The progress handler which is used to provide intermediate notifications 
        /// (such as results) of the operation in an incremental fashion and which the caller
        /// may use to perform actions on the UI thread (e.g. displaying those results).</param>
        /// <returns>A task to perform query status-related operations on result set can be performed as desired.
        /// You can also cancel the operation using the task's cancellation source.</returns>
        public virtual Task<IncrementalOperationResult<string, IContactPreference>> RemoveContactsAsync(
            IEnumerable<string> contactIds,
            IProgress<QueryProgressNotification<string, IContactPreference>> progressHandler)
        {
            this.AssertNotDisposed("remove contacts");

            return this.Connector.RemoveContactsAsync(contactIds, progressHandler);
        }

        /// <summary>
        /// Asynchronously creates a new filter ID.
        /// </summary>
        /// <returns>
        /// The awaitable task which returns the filter ID.
        /// </returns>
        public virtual Task<string> CreateFilterIdAsync()
        {
            this.AssertNotDisposed("create a new filter ID");

            return this.Connector.CreateFilterIdAsync();
        }

        /// <summary>
        /// Creates a new multiparty chat ID.
        /// </summary>
        /// <returns>The multiparty chat ID.</returns>
        public virtual string CreateMultipartyChatId()
        {
            this.AssertNotDisposed("create a new multiparty ID");

            return this.Connector.CreateMultipartyChatId();
        }

        /// <summary>
        /// Asynchronously creates a multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat ID.</param>
        /// <param name="userIds">The user IDs.</param>
        /// <param name="subject">The subject.</param>
        /// <returns>
        /// The awaitable task which returns the creation result.
        /// </returns>
        public Task<MultipartyChatCreationResult> CreateMultipartyChatAsync(string multipartyChatId, IEnumerable<string> userIds, string subject)
        {
            this.AssertNotDisposed("create multiparty chat");

            // Not virtual, so multiparty chat creation always passes straight through.
            return this.Connector.CreateMultipartyChatAsync(multipartyChatId, userIds, subject);
        }

        /// <summary>
        /// Closes the multiparty chat with the specified ID.
        /// </summary>
        /// <param name="chatId">The chat ID.</param>
        public void CloseMultipartyChat(string chatId)
        {
            this.AssertNotDisposed("close multiparty chat");

            this.Connector.CloseMultipartyChat(chatId);
        }

        /// <summary>
        /// Joins the multiparty chat with the specified chat ID.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat ID.</param>
        /// <returns>The awaitable task.</returns>
        public Task<IMultipartyChatJoinResult> JoinMultipartyChatAsync(string multipartyChatId)
        {
            return this.Connector.JoinMultipartyChatAsync(multipartyChatId);
        }
        
        /// <summary>
        /// Invites users to the multiparty chat with the specified multiparty chat ID.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat ID.</param>
        /// <param name="userIds">The user IDs.</param>
        /// <returns>The invitation tasks, keyed by user ID.</returns>
        public virtual IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteMultipartyChatUsers(string multipartyChatId, IEnumerable<string> userIds)
        {
            this.AssertNotDisposed("invites multiparty chat users");

            // The returned dictionary comes from the wrapped connector, one task per user ID. Its
            // keys depend on what that connector returns for duplicate or empty input.
            return this.Connector.InviteMultipartyChatUsers(multipartyChatId, userIds);
        }

        /// <summary>
        /// Asynchronously escalates a chat to a multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat ID.</param>
        /// <param name="escalatingChatId">The chat ID.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="invitedUserIds">The invited user IDs.</param>
        /// <returns>
        /// The awaitable task which returns the escalation result.
        /// </returns>
        public Task<MultipartyChatEscalationResult> EscalateToMultipartyChatAsync(string multipartyChatId, string escalatingChatId, string subject, IEnumerable<string> invitedUserIds)
        {
            this.AssertNotDisposed("escalate to multiparty chat");

            return this.Connector.EscalateToMultipartyChatAsync(multipartyChatId, escalatingChatId, subject, invitedUserIds);
        }

        /// <summary>
        /// Asynchronously adds user filters.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task AddFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            this.AssertNotDisposed("add filters");

            return this.Connector.AddFiltersAsync(filters);
        }

        /// <summary>
        /// Asynchronously removes user filters.
        /// </summary>
        /// <param name="filterIds">The IDs of the filters to remove.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task RemoveFiltersAsync(IEnumerable<string> filterIds)
        {
            this.AssertNotDisposed("remove filters");

            return this.Connector.RemoveFiltersAsync(filterIds);
        }

        /// <summary>
        /// Asynchronously updates user filters.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            this.AssertNotDisposed("update filters");

            return this.Connector.UpdateFiltersAsync(filters);
        }

        /// <summary>
        /// Asynchronously saves the dock.
        /// </summary>
        /// <param name="dockStructure">The dock structure.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task SaveDockAsync(IDockStructure dockStructure)
        {
            this.AssertNotDisposed("save dock");

            return this.Connector.SaveDockAsync(dockStructure);
        }

        /// <summary>
        /// Asynchronously saves custom user preferences - preferences which are specific to the client 
        /// implementing the plugin.
        /// </summary>
        /// <param name="preferences">The custom preferences to save.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task SaveCustomPreferencesAsync(IDictionary<string, string> preferences)
        {
            this.AssertNotDisposed("save custom preferences");

            return this.Connector.SaveCustomPreferencesAsync(preferences);
        }

        /// <summary>
        /// Asynchronously downloads a file.
        /// </summary>
        /// <param name="fileId">The file ID.</param>
        /// <param name="chatId">The chat ID.</param>
        /// <returns>The file.</returns>
        public virtual Task<FileTransferResponse> DownloadFileAsync(IFileId fileId, string chatId)
        {
            this.AssertNotDisposed("download file");

            return this.Connector.DownloadFileAsync(fileId, chatId);
        }

        /// <summary>
        /// Asynchronously uploads a file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="chatId">The chat ID.</param>
        /// <param name="content">The file's content.</param>
        /// <returns>The response.</returns>
        public virtual Task<FileTransferResponse> UploadFileAsync(string fileName, string chatId, Stream content)
        {
            this.AssertNotDisposed("upload file");

            // The stream is passed through as given. Its position and lifetime remain the caller's
            // concern.
            return this.Connector.UploadFileAsync(fileName, chatId, content);
        }

        /// <summary>
        /// Whether the specified message ID can be serialized.
        /// </summary>
        /// <param name="messageId">The message ID.</param>
        /// <returns>Whether the message ID can be serialized.</returns>
        public virtual bool IsMessageIdSerializable(IMessageId messageId)
        {
            this.AssertNotDisposed("determine whether message ID is serializable");

            return this.Connector.IsMessageIdSerializable(messageId);
        }

        /// <summary>
        /// Serializes the message ID to a string.
        /// </summary>
        /// <param name="messageId">The message ID.</param>
        /// <returns>The serialized message ID.</returns>
        public virtual string SerializeMessageId(IMessageId messageId)
        {
            this.AssertNotDisposed("serialize message ID");

            return this.Connector.SerializeMessageId(messageId);
        }

        /// <summary>
        /// Deserializes the string value into a <see cref="IMessageId"/> object.
        /// </summary>
        /// <param name="serializedMessageId">The serialized message ID.</param>
        /// <returns>The message ID object.</returns>
        public virtual IMessageId DeserializeMessageId(string serializedMessageId)
        {
            this.AssertNotDisposed("deserialize message ID");

            return this.Connector.DeserializeMessageId(serializedMessageId);
        }

        /// <summary>
        /// Serializes the file ID to a string.
        /// </summary>
        /// <param name="fileId">The file ID.</param>
        /// <returns>The serialized file ID.</returns>
        public virtual string SerializeFileId(IFileId fileId)
        {
            this.AssertNotDisposed("serialize file ID");

            return this.Connector.SerializeFileId(fileId);
        }

        /// <summary>
        /// Deserializes the string value into a <see cref="IFileId"/> object.
        /// </summary>
        /// <param name="serializedFileId">The serialized file ID.</param>
        /// <returns>The file ID object.</returns>
        public virtual IFileId DeserializeFileId(string serializedFileId)
        {
            this.AssertNotDisposed("deserialize file ID");

            return this.Connector.DeserializeFileId(serializedFileId);
        }

        /// <summary>
        /// Serializes the photo ID to a string.
        /// </summary>
        /// <param name="photoId">The photo ID.</param>
        /// <returns>The serialized photo ID.</returns>
        public virtual string SerializePhotoId(IPhotoId photoId)
        {
            this.AssertNotDisposed("serialize photo ID");

            return this.Connector.SerializePhotoId(photoId);
        }

        /// <summary>
        /// Deserializes the string value into a <see cref="IPhotoId"/> object.
        /// </summary>
        /// <param name="serializedPhotoId">The serialized photo ID.</param>
        /// <returns>The photo ID object.</returns>
        public virtual IPhotoId DeserializePhotoId(string serializedPhotoId)
        {
            this.AssertNotDisposed("deserialize photo ID");

            return this.Connector.DeserializePhotoId(serializedPhotoId);
        }

        /// <summary>
        /// Asynchronously initializes a user photo download request.
        /// </summary>
        /// <param name="photoId">The photo ID.</param>
        /// <returns>The user photo context.</returns>
        public virtual Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId)
        {
            this.AssertNotDisposed("initialize user photo download");

            return this.Connector.InitializeUserPhotoDownloadAsync(photoId);
        }

        /// <summary>
        /// Opens the chat with the specified chat ID.
        /// </summary>
        /// <param name="chatId">The chat ID.</param>
        public virtual void OpenChat(string chatId)
        {
            this.AssertNotDisposed("open a chat");

            this.Connector.OpenChat(chatId);
        }

        /// <summary>
        /// Creates unique Id for call using chat Id as input.
        /// CallId is a non-unique identifier while CallOffer is a unique one.
        /// </summary>
        /// <param name="chatId">Chat Id.</param>
        /// <returns>Call Id.</returns>
        public virtual string CreateCallId(string chatId)
        {
            this.AssertNotDisposed("create a call ID");

            return this.Connector.CreateCallId(chatId);
        }

        /// <summary>
        /// Initiates a call with other side of the call.
        /// </summary>
        /// <param name="callId">Call Id.</param>
        /// <param name="chatId">Chat Id.</param>
        /// <param name="initialOffer">SDP Offer to initiate call with.</param>
        /// <returns>Void task.</returns>
        public virtual Task StartCallAsync(string callId, string chatId, string initialOffer)
        {
            this.AssertNotDisposed("start a call");

            return this.Connector.StartCallAsync(callId, chatId, initialOffer);
        }

        /// <summary>
        /// Sets the user's photo using the provided image content.
        /// </summary>
        /// <param name="content">The binary data for the photo.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            this.AssertNotDisposed("set user photo");

            return this.Connector.SetUserPhotoAsync(content, cancellationToken);
        }

        /// <summary>
        /// Ends a call which was either started or received by the local user.
        /// </summary>
        /// <param name="callId">The call Id.</param>
        /// <param name="chatId">The chat Id.</param>
        public virtual void EndCall(string callId, string chatId)
        {
            this.AssertNotDisposed("end a call");

            this.Connector.EndCall(callId, chatId);
        }

        /// <summary>
        /// Renegotiates a call which is in progress between the local and remote users.
        /// </summary>
        /// <param name="callId">The call Id.</param>
        /// <param name="chatId">The chat Id.</param>
        /// <param name="initialOffer">The initial offer.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task RenegotiateCallAsync(string callId, string chatId, string initialOffer)
        {
            this.AssertNotDisposed("renegotiate a call");

            return this.Connector.RenegotiateCallAsync(callId, chatId, initialOffer);
        }

        /// <summary>
        /// Sends a call answer for the call started by the remote user.
        /// </summary>
        /// <param name="callId">The call Id.</param>
        /// <param name="chatId">The chat Id.</param>
        /// <param name="answer">The answer.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task SendCallAnswerAsync(string callId, string chatId, string answer)
        {
            this.AssertNotDisposed("send a call answer");

            return this.Connector.SendCallAnswerAsync(callId, chatId, answer);
        }

        /// <summary>
        /// Accepts a call offer which was initiated by the remote user.
        /// </summary>
        /// <param name="callId">The call Id.</param>
        /// <param name="chatId">The chat Id.</param>
        /// <returns>The awaitable task.</returns>
        public virtual Task AcceptCallAsync(string callId, string chatId)
        {
            this.AssertNotDisposed("accept a call");

            return this.Connector.AcceptCallAsync(callId, chatId);
        }

        /// <summary>
        /// Rejects a call offer which was initiated by the remote user.
        /// </summary>
        /// <param name="callId">The call Id.</param>
        /// <param name="chatId">The chat Id.</param>
        public virtual void RejectCall(string callId, string chatId)
        {
            this.AssertNotDisposed("reject a call");

            this.Connector.RejectCall(callId, chatId);
        }

        /// <summary>
        /// Asynchronously sets the alias of the group with the provided group id.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="groupAlias">The local user group alias.</param>
        /// <returns>The awaitable task to identify the result.</returns>
        public virtual Task<ILocalUserGroupAliasId> SetGroupAliasAsync(string groupId, string groupAlias)
        {
            this.AssertNotDisposed("set group alias");

            return this.Connector.SetGroupAliasAsync(groupId, groupAlias);
        }

        /// <summary>
        /// Asynchronously searches for group(s).
        /// </summary>
        /// <param name="criteria">The search criteria.</param>
        /// <param name="progressHandler">The progress handler which is used to provide intermediate notifications 
        /// (such as results) of the search in an incremental fashion and which the caller may use to perform 
        /// actions on the UI thread (e.g. displaying those results).</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task to perform a search group operation on which several peek, 
        /// 'range determination' and resumption-related operations can be performed as desired. You can also 
        /// cancel the operation using the task's cancellation source.
        /// </returns>
        public Task<IncrementalOperationResult<string, DirectoryGroup>> SearchGroupsAsync(string criteria, 
            IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler, CancellationToken cancellationToken)
        {
            // The method name is used as the description here, so the message reads "Cannot
            // SearchGroupsAsync".
            this.AssertNotDisposed(nameof(this.SearchGroupsAsync));

            return this.Connector.SearchGroupsAsync(criteria, progressHandler, cancellationToken);
        }

        /// <summary>
        /// Invoked after disposal has been requested.
        /// </summary>
        /// <param name="disposing">Whether management code is disposing, 
        /// otherwise finalizer code is running.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Prevent possible double disposal.
            if (!this.disposalFlag.TrySet())
            {
                // TrySet succeeds only for the first caller, so DoDispose runs at most once
                // however often Dispose is called.
                return;
            }

            // Overrides of DoDispose should call the base so that handlers are unregistered and
            // the wrapped connector is disposed.
            this.DoDispose(disposing);
        }

        /// <summary>
        /// Actually disposes of this instance.
        /// </summary>
        /// <param name="disposing">
        /// If <see langword="true"/> the application is calling <see cref="Dispose()"/>.
        ///
        /// If <see langword="false"/> the application is calling the finalizer.
        /// Do not reference any managed objects, when disposing is <see langword="false"/>.
        /// </param>
        protected virtual void DoDispose(bool disposing)
        {
            // Only dispose when an application calls Dispose()
            if (!disposing)
            {
                // On the finalizer path the wrapped connector may already have been finalized, so
                // neither it nor its events are touched.
                return;
            }

            // Handlers are removed before the wrapped connector is disposed. Events it raises
            // while shutting down are then not re-raised to subscribers of a decorator already
            // marked as disposed.
            this.UnregisterEventHandlers();

            // The decorator owns the wrapped connector. Disposing the decorator disposes it too,
            // so the wrapped instance must not be shared with another owner that expects to keep
            // using it.
            this.Connector.Dispose();
        }

        /// <summary>
        /// Asserts that this instance has not been disposed.
        /// </summary>
        /// <param name="operationDescription">Description of the attempted operation.</param>
        protected virtual void AssertNotDisposed(string operationDescription)
        {
            // A null description is rejected, so every caller must pass text even though it only
            // appears in the exception message.
            AssertionHelper.NotNull(operationDescription, nameof(operationDescription));

            // The description is appended to "Cannot ". For example, "log on" yields "Cannot log
            // on".
            this.disposalFlag.AssertNotDisposed("Cannot " + operationDescription);
        }

        /// <summary>
        /// Handles the <see cref="UserSubscriptionFailed"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="userSubscriptionFailedEventArgs">Contains the user presence 
        /// subscription failure event's details.</param>
        protected virtual void OnUserSubscriptionFailed(object sender, UserSubscriptionFailedEventArgs userSubscriptionFailedEventArgs)
        {
            // The sender from the wrapped connector is replaced by this instance, so subscribers
            // only ever see the decorator as the source. SafeRaise does nothing when there are no
            // subscribers.
            this.UserSubscriptionFailed.SafeRaise(this, userSubscriptionFailedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="UserMetadataReceived"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="userMetadataReceivedEventArgs">Contains the received user metadata event's details.
        /// </param>
        protected virtual void OnUserMetadataReceived(object sender, UserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            this.UserMetadataReceived.SafeRaise(this, userMetadataReceivedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="GroupParticipantsChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="participantChangedEventArgs">Contains the participant changed event information.</param>
        protected virtual void OnParticipantsChanged(object sender, GroupParticipantChangedEventArgs participantChangedEventArgs)
        {
            // Raises GroupParticipantsChanged even though the handler name leaves out "Group".
            this.GroupParticipantsChanged.SafeRaise(this, participantChangedEventArgs);
        }

        /// <summary>
        /// Invoked when a participant's privilege changes in a group.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="participantPrivilegeChangedEventArgs">Contains the participant privileges changed event 
        /// information.</param>
        protected virtual void OnParticipantPrivilegeChanged(object sender, GroupParticipantPrivilegeChangedEventArgs participantPrivilegeChangedEventArgs)
        {
            this.GroupParticipantPrivilegeChanged.SafeRaise(this, participantPrivilegeChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MessageReceived"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="messageReceivedEventArgs">Contains the received message's details.</param>
        protected virtual void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            // Overriding this handler lets a derived decorator filter or alter incoming messages.
            // Skipping the base call suppresses the event entirely.
            this.MessageReceived.SafeRaise(this, messageReceivedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="InvitationReceived"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="invitationReceivedEventArgs">Contains the received invitation's details.</param>
        protected virtual void OnInvitationReceived(object sender, InvitationReceivedEventArgs invitationReceivedEventArgs)
        {
            this.InvitationReceived.SafeRaise(this, invitationReceivedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="InvitationMarkedAsRead"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="invitationMarkedAsReadEventArgs">Contains received invitation's details.</param>
        protected virtual void OnInvitationMarkedAsRead(object sender, InvitationMarkedAsReadEventArgs invitationMarkedAsReadEventArgs)
        {
            this.InvitationMarkedAsRead.SafeRaise(this, invitationMarkedAsReadEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="IncomingChatStateChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="incomingChatStateChangedEventArgs">Contains the incoming chat state change information.</param>
        protected virtual void OnIncomingChatStateChanged(object sender, IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs)
        {
            this.IncomingChatStateChanged.SafeRaise(this, incomingChatStateChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="GroupSessionKicked"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="groupKickedEventArgs">Contains the kicked target's details.</param>
        protected virtual void OnGroupSessionKicked(object sender, GroupKickedEventArgs groupKickedEventArgs)
        {
            this.GroupSessionKicked.SafeRaise(this, groupKickedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="GroupRemoved"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="groupRemovedEventArgs">Contains the group removed event information.</param>
        protected virtual void OnGroupRemoved(object sender, GroupRemovedEventArgs groupRemovedEventArgs)
        {
            this.GroupRemoved.SafeRaise(this, groupRemovedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="GroupPropertiesChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="groupPropertiesChangedEventArgs">Contains the group changed event information.</param>
        protected virtual void OnGroupPropertiesChanged(object sender, GroupPropertiesChangedEventArgs groupPropertiesChangedEventArgs)
        {
            this.GroupPropertiesChanged.SafeRaise(this, groupPropertiesChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="GroupMarkedAsRead"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="groupMarkedAsReadEventArgs">Contains the event information.</param>
        protected virtual void OnGroupMarkedAsRead(object sender, GroupMarkedAsReadEventArgs groupMarkedAsReadEventArgs)
        {
            this.GroupMarkedAsRead.SafeRaise(this, groupMarkedAsReadEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="GroupAdded"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="groupAddedEventArgs">Contains the added group's details.</param>
        protected virtual void OnGroupAdded(object sender, GroupAddedEventArgs groupAddedEventArgs)
        {
            this.GroupAdded.SafeRaise(this, groupAddedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="FilterUpdated"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="filterUpdatedEventArgs">Contains the updated filter.</param>
        protected virtual void OnFilterUpdated(object sender, FilterUpdatedEventArgs filterUpdatedEventArgs)
        {
            this.FilterUpdated.SafeRaise(this, filterUpdatedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="FilterRemoved"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="filterRemovedEventArgs">Contains the filter removed event information.</param>
        protected virtual void OnFilterRemoved(object sender, FilterRemovedEventArgs filterRemovedEventArgs)
        {
            this.FilterRemoved.SafeRaise(this, filterRemovedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="FilterAdded"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="filterAddedEventArgs">Contains the added filter.</param>
        protected virtual void OnFilterAdded(object sender, FilterAddedEventArgs filterAddedEventArgs)
        {
            this.FilterAdded.SafeRaise(this, filterAddedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="Disconnected"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="disconnectedEventArgs">Contains the disconnected event information.</param>
        protected virtual void OnDisconnected(object sender, DisconnectedEventArgs disconnectedEventArgs)
        {
            this.Disconnected.SafeRaise(this, disconnectedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="ContactRemoved"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="contactRemovedEventArgs">Contains the removed contact's details.</param>
        protected virtual void OnContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
        {
            this.ContactRemoved.SafeRaise(this, contactRemovedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="ContactAdded"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="contactAddedEventArgs">Contains the added contact's details.</param>
        protected virtual void OnContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
        {
            this.ContactAdded.SafeRaise(this, contactAddedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="ComposingStateChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="composingStateChangedEventArgs">Contains information about a particular user.</param>
        protected virtual void OnComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            this.ComposingStateChanged.SafeRaise(this, composingStateChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="SubscriberNotificationReceived"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="subscriberNotificationEventArgs">Contains the subscriber notification.</param>
        protected virtual void OnSubscriberNotificationReceived(object sender, SubscriberNotificationEventArgs subscriberNotificationEventArgs)
        {
            this.SubscriberNotificationReceived.SafeRaise(this, subscriberNotificationEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="ActiveEndpointChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="activeEndpointChangedEventArgs">Contains the active endpoint status.</param>
        protected virtual void OnActiveEndpointChanged(object sender, ActiveEndpointChangedEventArgs activeEndpointChangedEventArgs)
        {
            this.ActiveEndpointChanged.SafeRaise(this, activeEndpointChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MultipartyChatJoined"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="multipartyChatJoinedEventArgs">Contains the joined multiparty chat's details.</param>
        protected virtual void OnMultipartyChatJoined(object sender, MultipartyChatJoinedEventArgs multipartyChatJoinedEventArgs)
        {
            this.MultipartyChatJoined.SafeRaise(this, multipartyChatJoinedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MultipartyChatEnded"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="multipartyChatEndedEventArgs">Contains the ended multiparty chat's details.</param>
        protected virtual void OnMultipartyChatEnded(object sender, MultipartyChatEndedEventArgs multipartyChatEndedEventArgs)
        {
            this.MultipartyChatEnded.SafeRaise(this, multipartyChatEndedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MultipartyChatInvitationReceived"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="multipartyChatInvitationReceivedEventArgs">Contains the received multiparty chat invitation's details.</param>
        protected virtual void OnMultipartyChatInvitationReceived(object sender, MultipartyChatInvitationReceivedEventArgs multipartyChatInvitationReceivedEventArgs)
        {
            this.MultipartyChatInvitationReceived.SafeRaise(this, multipartyChatInvitationReceivedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MultipartyChatLobbyEntered"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="multipartyChatLobbyEnteredEventArgs">Contains the entered multiparty chat lobby's details.</param>
        protected virtual void OnMultipartyChatLobbyEntered(object sender, MultipartyChatLobbyEnteredEventArgs multipartyChatLobbyEnteredEventArgs)
        {
            this.MultipartyChatLobbyEntered.SafeRaise(this, multipartyChatLobbyEnteredEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MultipartyChatParticipantsChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="multipartyChatParticipantsChangedEventArgs">Contains the multiparty chat participant change's details.</param>
        protected virtual void OnMultipartyChatParticipantsChanged(object sender, MultipartyChatParticipantsChangedEventArgs multipartyChatParticipantsChangedEventArgs)
        {
            this.MultipartyChatParticipantsChanged.SafeRaise(this, multipartyChatParticipantsChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MultipartyChatEscalationStarted"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="multipartyChatEscalationStartedEventArgs">Contains the multiparty chat escalation's details.</param>
        protected virtual void OnMultipartyChatEscalationStarted(object sender, MultipartyChatEscalationStartedEventArgs multipartyChatEscalationStartedEventArgs)
        {
            this.MultipartyChatEscalationStarted.SafeRaise(this, multipartyChatEscalationStartedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MultipartyChatActiveModalitiesChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="multipartyChatActiveModalitiesChangedEventArgs">Contains the multiparty chat's active modalities changed event arguments.</param>
        protected virtual void OnMultipartyChatModalitiesChanged(object sender, MultipartyChatActiveModalitiesChangedEventArgs multipartyChatActiveModalitiesChangedEventArgs)
        {
            // This handler's name differs from the event it raises,
            // MultipartyChatActiveModalitiesChanged. It is wired to that event in
            // RegisterEventHandlers.
            this.MultipartyChatActiveModalitiesChanged.SafeRaise(this, multipartyChatActiveModalitiesChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="CallOfferReceived"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="callOfferReceivedEventArgs">Contains the call offer.</param>
        protected virtual void OnCallOfferReceived(object sender, CallOfferReceivedEventArgs callOfferReceivedEventArgs)
        {
            this.CallOfferReceived.SafeRaise(this, callOfferReceivedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="CallAnswerReceived"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="callAnswerReceivedEventArgs">Contains the call answer.</param>
        protected virtual void OnCallAnswerReceived(object sender, CallAnswerReceivedEventArgs callAnswerReceivedEventArgs)
        {
            this.CallAnswerReceived.SafeRaise(this, callAnswerReceivedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="CallEnded"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="callEndedEventArgs">Contains information about answered or ended call.</param>
        protected virtual void OnCallEnded(object sender, CallEndedEventArgs callEndedEventArgs)
        {
            this.CallEnded.SafeRaise(this, callEndedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="IncomingCallReceived"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="incomingCallReceivedEventArgs">Contains information about incoming call.</param>
        protected virtual void OnIncomingCallReceived(object sender, IncomingCallReceivedEventArgs incomingCallReceivedEventArgs)
        {
            this.IncomingCallReceived.SafeRaise(this, incomingCallReceivedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="GroupAliasChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="groupAliasChangedEventArgs">Contains information about group alias change.</param>
        protected virtual void OnGroupAliasChanged(object sender, GroupAliasChangedEventArgs groupAliasChangedEventArgs)
        {
            this.GroupAliasChanged.SafeRaise(this, groupAliasChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="LocalUserGroupAliasChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="localUserGroupAliasChangedEventArgs">Contains information about local user group alias change.</param>
        protected virtual void OnLocalUserGroupAliasChanged(object sender, LocalUserGroupAliasChangedEventArgs localUserGroupAliasChangedEventArgs)
        {
            this.LocalUserGroupAliasChanged.SafeRaise(this, localUserGroupAliasChangedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="SetUserPhotoPermissionChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="setUserPhotoPermissionUpdatedEventArgs">The event args.</param>
        protected virtual void OnSetUserPhotoPermissionChanged(object sender, SetUserPhotoPermissionChangedEventArgs setUserPhotoPermissionUpdatedEventArgs)
        {
            this.SetUserPhotoPermissionChanged.SafeRaise(this, setUserPhotoPermissionUpdatedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="IceServersConfigurationChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="iceServersConfigurationUpdatedEventArgs">The event args.</param>
        protected virtual void OnIceServersConfigurationChanged(object sender, IceServersConfigurationChangedEventArgs iceServersConfigurationUpdatedEventArgs)
        {
            this.IceServersConfigurationChanged.SafeRaise(this, iceServersConfigurationUpdatedEventArgs);
        }

        /// <summary>
        /// Handles the <see cref="MultipartyChatParticipantModalitiesChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="multipartyChatParticipantModalitiesChangedEventArgs">Contains the multiparty chat participant modalities change's details.</param>
        protected virtual void OnMultipartyChatParticipantModalitiesChanged(object sender, MultipartyChatParticipantModalitiesChangedEventArgs multipartyChatParticipantModalitiesChangedEventArgs)
        {
            this.MultipartyChatParticipantModalitiesChanged.SafeRaise(this, multipartyChatParticipantModalitiesChangedEventArgs);
        }

        /// <summary>
        /// Registers the event handlers.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Every event of the wrapped connector is routed to a virtual handler that re-raises
            // it with this instance as sender. This list must stay in step with
            // UnregisterEventHandlers: a subscription added here and not removed there keeps this
            // instance reachable from the wrapped connector and lets events through after
            // disposal.
            this.Connector.ComposingStateChanged += this.OnComposingStateChanged;
            this.Connector.ContactAdded += this.OnContactAdded;
            this.Connector.ContactRemoved += this.OnContactRemoved;
            this.Connector.Disconnected += this.OnDisconnected;
            this.Connector.FilterAdded += this.OnFilterAdded;
            this.Connector.FilterRemoved += this.OnFilterRemoved;
            this.Connector.FilterUpdated += this.OnFilterUpdated;
            this.Connector.GroupAdded += this.OnGroupAdded;
            this.Connector.GroupMarkedAsRead += this.OnGroupMarkedAsRead;
            this.Connector.GroupPropertiesChanged += this.OnGroupPropertiesChanged;
            this.Connector.GroupRemoved += this.OnGroupRemoved;
            this.Connector.GroupSessionKicked += this.OnGroupSessionKicked;
            this.Connector.IncomingChatStateChanged += this.OnIncomingChatStateChanged;
            this.Connector.InvitationMarkedAsRead += this.OnInvitationMarkedAsRead;
            this.Connector.InvitationReceived += this.OnInvitationReceived;
            this.Connector.MessageReceived += this.OnMessageReceived;
            // The privilege and participant handlers drop the "Group" prefix used by the event
            // names.
            this.Connector.GroupParticipantPrivilegeChanged += this.OnParticipantPrivilegeChanged;
            this.Connector.GroupParticipantsChanged += this.OnParticipantsChanged;
            this.Connector.UserMetadataReceived += this.OnUserMetadataReceived;
            this.Connector.UserSubscriptionFailed += this.OnUserSubscriptionFailed;
            this.Connector.SubscriberNotificationReceived += this.OnSubscriberNotificationReceived;
            this.Connector.ActiveEndpointChanged += this.OnActiveEndpointChanged;
            this.Connector.MultipartyChatEnded += this.OnMultipartyChatEnded;
            this.Connector.MultipartyChatJoined += this.OnMultipartyChatJoined;
            this.Connector.MultipartyChatInvitationReceived += this.OnMultipartyChatInvitationReceived;
            this.Connector.MultipartyChatLobbyEntered += this.OnMultipartyChatLobbyEntered;
            this.Connector.MultipartyChatParticipantsChanged += this.OnMultipartyChatParticipantsChanged;
            this.Connector.MultipartyChatParticipantModalitiesChanged += this.OnMultipartyChatParticipantModalitiesChanged;
            this.Connector.MultipartyChatEscalationStarted += this.OnMultipartyChatEscalationStarted;
            // The handler for the active-modalities event is named
            // OnMultipartyChatModalitiesChanged, not after the event.
            this.Connector.MultipartyChatActiveModalitiesChanged += this.OnMultipartyChatModalitiesChanged;
            this.Connector.IncomingCallReceived += this.OnIncomingCallReceived;
            this.Connector.CallEnded += this.OnCallEnded;
            this.Connector.CallAnswerReceived += this.OnCallAnswerReceived;
            this.Connector.CallOfferReceived += this.OnCallOfferReceived;
            this.Connector.IceServersConfigurationChanged += this.OnIceServersConfigurationChanged;
            this.Connector.SetUserPhotoPermissionChanged += this.OnSetUserPhotoPermissionChanged;
            this.Connector.GroupAliasChanged += this.OnGroupAliasChanged;
            this.Connector.LocalUserGroupAliasChanged += this.OnLocalUserGroupAliasChanged;
        }

        /// <summary>
        /// Unregisters the event handlers.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            // Each removal mirrors a line in RegisterEventHandlers. Removing a handler that was
            // never added has no effect, so a missing pair only shows as leaked subscriptions.
            this.Connector.ComposingStateChanged -= this.OnComposingStateChanged;
            this.Connector.ContactAdded -= this.OnContactAdded;
            this.Connector.ContactRemoved -= this.OnContactRemoved;
            this.Connector.Disconnected -= this.OnDisconnected;
            this.Connector.FilterAdded -= this.OnFilterAdded;
            this.Connector.FilterRemoved -= this.OnFilterRemoved;
            this.Connector.FilterUpdated -= this.OnFilterUpdated;
            this.Connector.GroupAdded -= this.OnGroupAdded;
            this.Connector.GroupMarkedAsRead -= this.OnGroupMarkedAsRead;
            this.Connector.GroupPropertiesChanged -= this.OnGroupPropertiesChanged;
            this.Connector.GroupRemoved -= this.OnGroupRemoved;
            this.Connector.GroupSessionKicked -= this.OnGroupSessionKicked;
            this.Connector.IncomingChatStateChanged -= this.OnIncomingChatStateChanged;
            this.Connector.InvitationMarkedAsRead -= this.OnInvitationMarkedAsRead;
            this.Connector.InvitationReceived -= this.OnInvitationReceived;
            this.Connector.MessageReceived -= this.OnMessageReceived;
            this.Connector.GroupParticipantPrivilegeChanged -= this.OnParticipantPrivilegeChanged;
            this.Connector.GroupParticipantsChanged -= this.OnParticipantsChanged;
            this.Connector.UserMetadataReceived -= this.OnUserMetadataReceived;
            this.Connector.UserSubscriptionFailed -= this.OnUserSubscriptionFailed;
            this.Connector.SubscriberNotificationReceived -= this.OnSubscriberNotificationReceived;
            this.Connector.ActiveEndpointChanged -= this.OnActiveEndpointChanged;
            this.Connector.MultipartyChatEnded -= this.OnMultipartyChatEnded;
            this.Connector.MultipartyChatJoined -= this.OnMultipartyChatJoined;
            this.Connector.MultipartyChatInvitationReceived -= this.OnMultipartyChatInvitationReceived;
            this.Connector.MultipartyChatLobbyEntered -= this.OnMultipartyChatLobbyEntered;
            this.Connector.MultipartyChatParticipantsChanged -= this.OnMultipartyChatParticipantsChanged;
            this.Connector.MultipartyChatParticipantModalitiesChanged -= this.OnMultipartyChatParticipantModalitiesChanged;
            this.Connector.MultipartyChatEscalationStarted -= this.OnMultipartyChatEscalationStarted;
            // Must use the same differently named handler as at registration, or the subscription
            // stays in place.
            this.Connector.MultipartyChatActiveModalitiesChanged -= this.OnMultipartyChatModalitiesChanged;
            this.Connector.IncomingCallReceived -= this.OnIncomingCallReceived;
            this.Connector.CallEnded -= this.OnCallEnded;
            this.Connector.CallAnswerReceived -= this.OnCallAnswerReceived;
            this.Connector.CallOfferReceived -= this.OnCallOfferReceived;
            this.Connector.IceServersConfigurationChanged -= this.OnIceServersConfigurationChanged;
            this.Connector.SetUserPhotoPermissionChanged -= this.OnSetUserPhotoPermissionChanged;
            this.Connector.GroupAliasChanged -= this.OnGroupAliasChanged;
            this.Connector.LocalUserGroupAliasChanged -= this.OnLocalUserGroupAliasChanged;
        }
    }
}
