using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.EventSourcing;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines an interface for a connector.
    /// </summary>
    public interface IConnector : IDisposable
    {
        #region Events

        /// <summary>
        ///     Raised when the active state of the endpoint has changed.
        /// </summary>
        event EventHandler<ActiveEndpointChangedEventArgs> ActiveEndpointChanged;

        /// <summary>
        ///     Raised when the state of the incoming chat state has changed
        /// </summary>
        event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;

        /// <summary>
        ///     Raised when a participant in a chat encounters a change in composing state.
        /// </summary>
        event EventHandler<ComposingStateChangedEventArgs> ComposingStateChanged;

        /// <summary>
        /// Raised when the properties (eg. name) of group changes.
        /// </summary>
        event EventHandler<GroupPropertiesChangedEventArgs> GroupPropertiesChanged;

        /// <summary>
        /// Raised when we are kicked from a group.
        /// </summary>
        event EventHandler<GroupKickedEventArgs> GroupSessionKicked;

        /// <summary>
        /// Raised when group alias is changed.
        /// </summary>
        event EventHandler<GroupAliasChangedEventArgs> GroupAliasChanged;

        /// <summary>
        /// Raised when local user group alias is changed.
        /// </summary>
        event EventHandler<LocalUserGroupAliasChangedEventArgs> LocalUserGroupAliasChanged;

        /// <summary>
        ///     Raised when a message is received.
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Raised when privilege level of a group participant changes.
        /// </summary>
        event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged;

        /// <summary>
        /// Raised when group participants change (eg. when a user is added to the group or exits the group).
        /// </summary>
        event EventHandler<GroupParticipantChangedEventArgs> GroupParticipantsChanged;

        /// <summary>
        ///     Raised when a user metadata update is received.
        /// </summary>
        event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;

        /// <summary>
        ///     Raised when a user failed to subscribe due to an infrastructure error.
        /// </summary>
        event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;

        /// <summary>
        ///     Raised when a user's permission to set his user photo changes.
        /// </summary>
        event EventHandler<SetUserPhotoPermissionChangedEventArgs> SetUserPhotoPermissionChanged;

        /// <summary>
        ///     Raised when contacts are added (whether by creating new contacts or converting invitations).
        /// </summary>
        event EventHandler<ContactAddedEventArgs> ContactAdded;

        /// <summary>
        ///     Raised when contacts are removed (whether manually, immediately on receiving an invitation, or as a result of a received invitation).  This notification should be ignored by the client from which the remove was performed.
        /// </summary>
        event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        /// <summary>
        ///     Raised when groups are added.
        /// </summary>
        event EventHandler<GroupAddedEventArgs> GroupAdded;

        /// <summary>
        ///     Raised when groups are removed.
        /// </summary>
        event EventHandler<GroupRemovedEventArgs> GroupRemoved;

        /// <summary>
        ///     Raised when an entity ID has been marked as read.  This notification should be ignored by the client from which the read operation was performed.
        /// </summary>
        event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;

        /// <summary>
        /// Raised when a filter is added. This notification should be ignored by the client from which the add was performed.
        /// </summary>
        event EventHandler<FilterAddedEventArgs> FilterAdded;

        /// <summary>
        /// Raised when a filter is removed. This notification should be ignored by the client from which the remove was performed.
        /// </summary>
        event EventHandler<FilterRemovedEventArgs> FilterRemoved;

        /// <summary>
        /// Raised when a filter is updated. This notification should be ignored by the client from which the update was performed.
        /// </summary>
        event EventHandler<FilterUpdatedEventArgs> FilterUpdated;

        /// <summary>
        ///     Raised when an invitation is received. This notification should be ignored by the client from which the invitation was sent.
        /// </summary>
        event EventHandler<InvitationReceivedEventArgs> InvitationReceived;

        /// <summary>
        ///     Raised when the invitation eventId has been updated with the new last read eventId
        /// </summary>
        event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        /// <summary>
        ///     Raised when received a server command to disconnect the client
        /// </summary>
        event EventHandler<DisconnectedEventArgs> Disconnected;

        /// <summary>
        ///     Raised when received a subscriber notification
        /// </summary>
        event EventHandler<SubscriberNotificationEventArgs> SubscriberNotificationReceived;

        /// <summary>
        ///     Raised when received a user joined chat event.
        /// </summary>
        event EventHandler<MultipartyChatJoinedEventArgs> MultipartyChatJoined;

        /// <summary>
        ///     Raised when received a user left chat event.
        /// </summary>
        event EventHandler<MultipartyChatEndedEventArgs> MultipartyChatEnded;

        /// <summary>
        ///     Raised when received a multiparty chat invitation notification.
        /// </summary>
        event EventHandler<MultipartyChatInvitationReceivedEventArgs> MultipartyChatInvitationReceived;

        /// <summary>
        ///     Raised when the inviter indicates this recipient has joined in the conversation.
        /// </summary>
        event EventHandler<MultipartyChatLobbyEnteredEventArgs> MultipartyChatLobbyEntered;

        /// <summary>
        /// Raised when multiparty chat participants change.
        /// </summary>
        event EventHandler<MultipartyChatParticipantsChangedEventArgs> MultipartyChatParticipantsChanged;

        /// <summary>
        /// Raised when modalities of a multiparty chat participant change.
        /// </summary>
        event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> MultipartyChatParticipantModalitiesChanged;

        /// <summary>
        ///     Raised when the a participant has started the escalation
        /// </summary>
        event EventHandler<MultipartyChatEscalationStartedEventArgs> MultipartyChatEscalationStarted;

        /// <summary>
        /// Raised when active modalities of the multiparty chat changes.
        /// </summary>
        event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> MultipartyChatActiveModalitiesChanged;

        /// <summary>
        ///     Raised when an offer-initiated call is incoming to a local user.
        /// </summary>
        event EventHandler<IncomingCallReceivedEventArgs> IncomingCallReceived;

        /// <summary>
        ///     Raised when a call is ended (user chooses to hang up, disconnect, etc).
        /// </summary>
        event EventHandler<CallEndedEventArgs> CallEnded;

        /// <summary>
        ///     Raised when an answer SIP packet has been received for a call which the local user is in the process of offering a call to.
        ///     The only time this event is raised is in response to a user the local user is attempting to send a call to, but not other participants in a conference call.
        /// </summary>
        event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        /// <summary>
        ///     Raised when an offer SIP packet has been received for an active call.  This may happen when a party wishes to add or change the active modalities.  During the call,
        ///     if any party wishes to modify the properties of the call, they send an offer packet in the renegotiation. This is initiated by calling <see cref="RenegotiateCallAsync"/>.
        /// </summary>
        event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        /// <summary>
        /// Raised when STUN/TURN configuration changes.
        /// </summary>
        event EventHandler<IceServersConfigurationChangedEventArgs> IceServersConfigurationChanged;

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the modalities supported by connector.
        /// </summary>
        SupportedModalities SupportedModalities { get; }

        #endregion

        #region Authentication/Session Management Methods

        /// <summary>
        ///     Connects bidirectionally to be ready to transmit and receive messages
        /// </summary>
        /// <param name="claimsIdentity">
        ///     The identity of the logged on party.
        /// </param>
        /// <param name="presenceState">The initial presence state.  If this is null, the current presence state from the user's presence object will be used.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<LogOnResult> LogOnAsync([NotNull] ClaimsIdentity claimsIdentity, [CanBeNull] PresenceState? presenceState);

        /// <summary>
        ///     Signs off and releases all the associated resources
        /// </summary>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        Task LogOffAsync();

        #endregion

        #region Message Management Methods

        /// <summary>
        ///     Retrieves the type of the chat.
        /// </summary>
        /// <param name="chatId">The chat id</param>
        /// <returns>
        ///     Returns the chat type.
        /// </returns>
        ChatType GetChatType([NotNull] string chatId);

        /// <summary>
        ///     Gets the maximum length of the message.
        /// </summary>
        /// <param name="chatType">Type of the chat.</param>
        /// <returns>
        ///     Descriptor identifying the maximum length and its applicability.
        /// </returns>
        [NotNull]
        MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType);

        /// <summary>
        ///     Gets the maximum length of the story that is sent to remote side.
        /// </summary>
        /// <param name="chatType">Type of the chat the story is sent to.</param>
        /// <returns>
        ///     Descriptor identifying the maximum length and its applicability.
        /// </returns>
        [NotNull]
        MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType);

        /// <summary>
        ///     Gets the length of the message
        /// </summary>
        /// <param name="chatType">Type of the chat.</param>
        /// <param name="messageContent">Content of the message.</param>
        /// <returns>
        ///     Message length
        /// </returns>
        int GetMessageLength(ChatType chatType, [NotNull] IMessageContent messageContent);

        /// <summary>
        ///     Searches messages in chats that the local user is a participant of.
        /// </summary>
        /// <param name="options">The options which determine how the search is conducted.</param>
        /// <param name="progressHandler">
        ///     The progress handler which is used to get search progress notifications.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token used to request incremental operation cancellation.
        /// </param>
        /// <returns>
        ///     An awaitable task which encapsulates search request status.
        ///     The task's progress can be observed by passing a progress handler as a parameter.
        /// </returns>
        /// <remarks>
        ///     Search operation is not tied to any chat in particular.
        /// </remarks>
        [NotNull]
        Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchHistoryAsync(
            [NotNull] HistorySearchOptions options,
            [NotNull] IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler,
            CancellationToken cancellationToken);

        /// <summary>
        ///     Retrieves the unique chat ID by group name or user name.
        /// </summary>
        /// <param name="chatName">The group or user name.</param>
        /// <param name="chatType">Type of chat.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<string> GetChatIdAsync([NotNull] string chatName, ChatType chatType);

        /// <summary>
        ///     Retrieves the group data by group id
        /// </summary>
        /// <param name="groupId">The group id</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IEnumerable<IGroupMetadata>> GetGroupMetadataAsync([NotNull] string groupId);

        /// <summary>
        /// Retrieve the message history for a user or group.
        /// </summary>
        /// <param name="chatId">The chat identifier.</param>
        /// <param name="messageCount">The maximum number of messages to be returned.  Note that the Repository may choose to return a lesser amount.</param>
        /// <exception cref="ArgumentNullException">Raised if chatId is null or empty.</exception>
        /// <remarks>This method will be throttled once per group/user by the API.</remarks>
        /// <returns>Message history in oldest to newest order.  Note that an empty array may be returned if there are no messages.</returns>
        [NotNull]
        Task<IEnumerable<IMessage>> GetChatHistoryAsync([NotNull] string chatId, int messageCount);

        /// <summary>
        /// Announces that the client software wants to join the group and participate in the conversation.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <exception cref="ArgumentNullException">Raised if groupId is null or empty.</exception>
        /// <remarks>This method will be throttled by the API.</remarks>
        /// <returns>Status of the request to join.</returns>
        [NotNull]
        Task<JoinGroupResult> JoinGroupAsync([NotNull] string groupId);

        /// <summary>
        /// Requests that the client software leave the group identified by groupId.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <exception cref="ArgumentNullException">Raised if groupId is null or empty.</exception>
        /// <remarks>This method will be throttled by the API.</remarks>
        [NotNull]
        Task LeaveGroupAsync([NotNull] string groupId);

        /// <summary>
        ///     Sends the message.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        /// <param name="message">The message.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IMessage> SendMessageAsync([NotNull] string chatId, [NotNull] IMessageContent message);

        /// <summary>
        /// Sends the message with the attached metadata.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        /// <param name="message">The message.</param>
        /// <param name="metadata">The attached metadata.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IMessage> SendMessageAsync([NotNull] string chatId, [NotNull] IMessageContent message, [NotNull] [ItemCanBeNull] IEnumerable<IMessageMetadata> metadata);

        /// <summary>
        ///     Notifies the other participants the local user is starting to type/compose.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        void NotifyComposing([NotNull] string chatId);

        /// <summary>
        ///     Notifies the other participants the local user has stopped typing/composing.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        void NotifyNotComposing([NotNull] string chatId);

        /// <summary>
        ///     Closes the chat.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        void CloseChat([NotNull] string chatId);

        /// <summary>
        ///     Declines a request to begin a conversation which was received from the Message event.
        /// </summary>
        /// <param name="request">The request id.</param>
        /// <exception cref="ArgumentNullException">Raised if request is null</exception>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task DeclineChatRequestAsync([NotNull] IRequestId request);

        /// <summary>
        ///     Accepts a request to begin a conversation which was received from the Message event.
        /// </summary>
        /// <param name="request">The request id.</param>
        /// <exception cref="ArgumentNullException">Raised if request is null</exception>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task AcceptChatRequestAsync([NotNull] IRequestId request);

        #endregion

        #region User Management Methods

        /// <summary>
        ///     Subscribes to user presence updates.
        /// </summary>
        /// <param name="userIds">IDs of the users to whom to subscribe.</param>
        /// <param name="subscriptionMode">Subscription mode.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task SubscribeUsersAsync([NotNull] [ItemNotNull] IEnumerable<string> userIds, SubscriptionMode subscriptionMode);

        /// <summary>
        ///     Gets user metadata (including presence).
        /// </summary>
        /// <param name="userIds">IDs of the users for which to fetch the metadata.</param>
        /// <param name="progressHandler">
        ///     The progress handler which is used to get progress notifications regarding the operation.
        /// </param>
        /// <returns>
        ///     An awaitable task which represents Repository's asynchronous operation.
        ///     The task's progress can be observed by passing a progress handler as a parameter.
        /// </returns>
        [NotNull]
        Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetUserMetadataAsync([NotNull] [ItemNotNull] IEnumerable<string> userIds,
            [NotNull] IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler);

        /// <summary>
        ///     Searches for users with names matching the specified search term.
        /// </summary>
        /// <param name="searchTerm">Search term to use for searching for users.</param>
        /// <param name="progressHandler">
        ///     The progress handler which is used to get search progress notifications.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token used to request incremental operation cancellation.
        /// </param>
        /// <returns>
        ///     An awaitable task which encapsulates search request status.
        ///     The task's progress can be observed by passing a progress handler as a parameter.
        /// </returns>
        [NotNull]
        Task<IncrementalOperationResult<string, User>> SearchUsersAsync([NotNull] string searchTerm, [NotNull] IProgress<QueryProgressNotification<string, User>> progressHandler,
            CancellationToken cancellationToken);

        /// <summary>
        ///     Sets the new presence state of the user.
        /// </summary>
        /// <param name="presenceState">New presence state.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task SetPresenceAsync(PresenceState presenceState);

        /// <summary>
        ///     Sets the free-text note associated with the current presence information of the user.
        /// </summary>
        /// <param name="userNote">Note to associate with the current presence information of the user.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task SetNoteAsync([CanBeNull] string userNote);

        /// <summary>
        ///     Resets presence (both the presence state and note).
        /// </summary>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        Task ResetPresenceAsync();

        /// <summary>
        ///     Sets whether the endpoint currently being operated is active.
        /// </summary>
        /// <param name="isEndpointActive">The state of the endpoint has changed.</param>
        /// <remarks>
        ///     This determines whether the user should be considered available to receive push events to his phone or desktop.
        ///     Declaring one's self as inactive means that pushes to the phone will begin, and the user will receive invitations and messages via the phone.
        ///     After calling this method, the caller MUST listen for the ActiveEndpointChanged event.
        /// </remarks>
        void SetActive(bool isEndpointActive);

        #endregion

        #region Preference and Data Management Methods

        /// <summary>
        ///     Retrieves the structure for the dock.
        /// </summary>
        /// <param name="forceLatest">True to disregard the cached version of the dock structure, false otherwise.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IDockStructure> LoadDockAsync(bool forceLatest);

        /// <summary>
        ///     Retrieves the groups that the user is participating in.
        /// </summary>
        /// <param name="forceLatest">True to disregard the cached version of the groups, false otherwise.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IEnumerable<IGroupPreference>> LoadGroupPreferencesAsync(bool forceLatest);

        /// <summary>
        ///     Retrieves the invitations that the user has received.
        /// </summary>
        /// <param name="forceLatest">True to disregard the cached version of the invitations, false otherwise.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest);

        /// <summary>
        ///     Retrieves the contacts the user had added.
        /// </summary>
        /// <param name="forceLatest">True to disregard the cached version of the contacts, false otherwise.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IEnumerable<IContactPreference>> LoadContactPreferencesAsync(bool forceLatest);

        /// <summary>
        ///     Retrieves the filter preferences the user had added.
        /// </summary>
        /// <param name="forceLatest">True to disregard the cached version of the filter preferences, false otherwise.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IEnumerable<IFilterPreference>> LoadFilterPreferencesAsync(bool forceLatest);

        /// <summary>
		///     Loads the specified custom preferences configured by the local user.
        /// </summary>
        /// <param name="preferences">Preferences to be loaded.</param>
        /// <param name="forceLatest">True to disregard the cached version of the groups, false otherwise.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        /// <remarks>
		/// Warning: custom preferences aren't internally cached by the API. They are loaded from the backend every time this function is called passing true for <paramref name="forceLatest"/>. Use with caution.
        /// </remarks>
        [NotNull]
        [ItemNotNull]
        Task<IDictionary<string, string>> LoadCustomPreferencesAsync([NotNull] [ItemNotNull] IEnumerable<string> preferences, bool forceLatest);

        /// <summary>
        ///     Sets the value of groups the user is participating in - effectively adding groups to this set of groups.
        /// </summary>
        /// <param name="groups">The groups.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task AddGroupsAsync([NotNull] [ItemNotNull] IEnumerable<SaveableGroupPreference> groups);

        /// <summary>
        ///     Remove groups from the set of groups a user is participating in.
        /// </summary>
        /// <param name="groupIds">IDs of groups to remove.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task RemoveGroupsAsync([NotNull] [ItemNotNull] IEnumerable<string> groupIds);

        /// <summary>
        ///     Marks that a user will read the invitation.
        /// </summary>
        /// <param name="updates">The updates.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task MarkAsReadAsync([NotNull] IEnumerable<IMarkAsReadUpdate> updates);

        /// <summary>
        ///     Marks that a user will read the invitation.
        /// </summary>
        /// <param name="lastReadInvitationId">InvitationId to be marked as last read.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task MarkInvitationsAsReadAsync([NotNull] IInvitationId lastReadInvitationId);

        /// <summary>
        ///     Adds contacts.
        /// </summary>
        [NotNull]
        Task<IncrementalOperationResult<string, IContactPreference>> AddContactsAsync([NotNull] IEnumerable<IContactPreference> contacts,
            [CanBeNull] IProgress<QueryProgressNotification<string, IContactPreference>> progressHandler);

        /// <summary>
        ///     Removes contacts.
        /// </summary>
        [NotNull]
        Task<IncrementalOperationResult<string, IContactPreference>> RemoveContactsAsync([NotNull] [ItemNotNull] IEnumerable<string> contactIds,
            [CanBeNull] IProgress<QueryProgressNotification<string, IContactPreference>> progressHandler);

        /// <summary>
        ///     Creates a filter ID which can be used to save a filter.
        /// </summary>
        [NotNull]
        Task<string> CreateFilterIdAsync();

        /// <summary>
        ///     Adds a filter (or filters).
        /// </summary>
        /// <param name="filters">Filters to be added.</param>
        [NotNull]
        Task AddFiltersAsync([NotNull] [ItemNotNull] IEnumerable<IFilterPreference> filters);

        /// <summary>
        ///     Removes filters with the specified IDs.
        /// </summary>
        /// <param name="filterIds">
        ///     IDs of the filters to be removed.
        /// </param>
        [NotNull]
        Task RemoveFiltersAsync([NotNull] [ItemNotNull] IEnumerable<string> filterIds);

        /// <summary>
        /// Updates existing filters.
        /// </summary>
        /// <param name="filters">The filters.</param>
        [NotNull]
        Task UpdateFiltersAsync([NotNull] [ItemNotNull] IEnumerable<IFilterPreference> filters);

        /// <summary>
        ///     Saves all saveable user-defined preferences for dock.
        /// </summary>
        /// <param name="dockStructure">
        ///     The dock structure to save.
        /// </param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task SaveDockAsync([NotNull] IDockStructure dockStructure);

        /// <summary>
        /// Saves the multiple custom preferences configured by the local user.
        /// </summary>
        /// <param name="preferences">The preferences.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task SaveCustomPreferencesAsync([NotNull] IDictionary<string, string> preferences);
        #endregion

        #region File Transfer Methods

        /// <summary>
        ///     Downloads the file
        /// </summary>
        /// <param name="fileId">The file id to download.</param>
        /// <param name="chatId">Id of the chat the file was transferred in.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<FileTransferResponse> DownloadFileAsync([NotNull] IFileId fileId, [NotNull] string chatId);

        /// <summary>
        ///     Uploads the file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="chatId">The chat identifier.</param>
        /// <param name="content">The content stream.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<FileTransferResponse> UploadFileAsync([NotNull] string fileName, [NotNull] string chatId, [NotNull] Stream content);

        #endregion

        #region Serialization methods

        /// <summary>
        ///     Determines whether the specified message ID is serializable.
        /// </summary>
        /// <param name="messageId">
        ///     The message ID to check for serializability.
        /// </param>
        /// <returns>
        ///     True if the message ID is serializable, otherwise false.
        /// </returns>
        bool IsMessageIdSerializable([NotNull] IMessageId messageId);

        /// <summary>
        ///     Serializes the message ID.
        /// </summary>
        /// <param name="messageId">
        ///     The message ID to serialize.
        /// </param>
        /// <returns>
        ///     A string representing the serialized message ID.  If the serialization failed, null is returned.
        /// </returns>
        [CanBeNull]
        string SerializeMessageId([NotNull] IMessageId messageId);

        /// <summary>
        ///     Deserializes the serialized message ID.
        /// </summary>
        /// <param name="serializedMessageId">
        ///     The serialized message ID to deserialize.
        /// </param>
        /// <returns>
        /// The deserialized message ID instance.  If the serialized message ID was invalid, null is returned.
        /// </returns>
        [CanBeNull]
        IMessageId DeserializeMessageId([NotNull] string serializedMessageId);

        /// <summary>
        ///     Serializes the file ID.
        /// </summary>
        /// <param name="fileId">
        ///     The file ID to serialize.
        /// </param>
        /// <returns>
        ///     A string representing the serialized file ID.  If the serialization failed, null is returned.
        /// </returns>
        [CanBeNull]
        string SerializeFileId([NotNull] IFileId fileId);

        /// <summary>
        ///     Deserializes the serialized file ID.
        /// </summary>
        /// <param name="serializedFileId">
        ///     The serialized file ID to deserialize.
        /// </param>
        /// <returns>
        /// The deserialized file ID instance.  If the serialized file ID was invalid, null is returned.
        /// </returns>
        [CanBeNull]
        IFileId DeserializeFileId([NotNull] string serializedFileId);

        #endregion

        #region Chat Overrides

        /// <summary>
        ///     Opens a closed chat.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        void OpenChat([NotNull] string chatId);

        #endregion

        #region Call Management Methods

        /// <summary>
        ///     Creates a unique ID for a call.
        /// </summary>
        /// <param name="chatId">The chat for which the call ID is created.</param>
        /// <returns>The identifier.</returns>
        [CanBeNull]
        string CreateCallId([NotNull] string chatId);

        /// <summary>
        ///     Initiates a call by asynchronously sending an offer packet.
        /// </summary>
        /// <param name="callId">The call id that is being answered.</param>
        /// <param name="chatId">The chat id the call is being sent to.</param>
        /// <param name="initialOffer">
        ///     SDP content containing the offer as per RFC3261.
        /// </param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task StartCallAsync([NotNull] string callId, [NotNull] string chatId, [NotNull] string initialOffer);

        /// <summary>
        ///     Ends the call.
        /// </summary>
        /// <param name="callId">Call id of the call that is being ended.</param>
        /// <param name="chatId">Chat id of the call that is being ended.</param>
        void EndCall([NotNull] string callId, [NotNull] string chatId);

        /// <summary>
        ///     Initiates the renegotiation portion of a call by asynchronously sending an offer packet as per RFC3261.
        /// </summary>
        /// <param name="callId">The call identifier.</param>
        /// <param name="chatId">The chat identifier.</param>
        /// <param name="initialOffer">The initial offer.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task RenegotiateCallAsync([NotNull] string callId, [NotNull] string chatId, [NotNull] string initialOffer);

        /// <summary>
        ///     Sends a call answer in response to a call request as per RFC3261.
        /// </summary>
        /// <param name="callId">The call id of the call that is being answered.</param>
        /// <param name="chatId">The chat id of the call that is being answered.</param>
        /// <param name="answer">SDP content with the answer as per RFC3261.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task SendCallAnswerAsync([NotNull] string callId, [NotNull] string chatId, [NotNull] string answer);
        
        /// <summary>
        /// Accepts the call on local desktop.
        /// </summary>
        /// <param name="callId">The call id of the call that is being accepted.</param>
        /// <param name="chatId">The chat id of the call that is being accepted.</param>
        [NotNull]
        Task AcceptCallAsync([NotNull] string callId, [NotNull] string chatId);

        /// <summary>
        ///     Rejects the call sends a status code as per RFC3261.
        /// </summary>
        /// <param name="callId">The call id of the call that is being rejected.</param>
        /// <param name="chatId">The chat id of the call that is being rejected.</param>
        void RejectCall([NotNull] string callId, [NotNull] string chatId);

        #endregion

        #region User Photo Repository Management Methods

        /// <summary>
        ///     Serializes the photo ID.
        /// </summary>
        /// <param name="photoId">
        ///     The photo ID to serialize.
        /// </param>
        /// <returns>
        ///     A string representing the serialized photo ID.  If the serialization failed, null is returned.
        /// </returns>
        string SerializePhotoId([NotNull] IPhotoId photoId);

        /// <summary>
        ///     Deserializes the serialized photo ID.
        /// </summary>
        /// <param name="serializedPhotoId">
        ///     The serialized photo ID to deserialize.
        /// </param>
        /// <returns>
        /// The deserialized photo ID instance.  If the serialized photo ID was invalid, null is returned.
        /// </returns>
        [CanBeNull]
        IPhotoId DeserializePhotoId([NotNull] string serializedPhotoId);

        /// <summary>
        ///     Asynchronously retrieves the photo metadata, and returns a readable stream with the photo contents.
        /// </summary>
        /// <param name="photoId">
        ///     Id of the photo to retrieve
        /// </param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync([NotNull] IPhotoId photoId);

        /// <summary>
        ///     Sets a user photo for the local user.
        /// </summary>
        /// <param name="content">
        ///     The user photo content.
        /// </param>
        /// <param name="cancellationToken">
        ///     A cancellation token which can be used to cancel the upload.
        /// </param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task SetUserPhotoAsync([NotNull] Stream content, CancellationToken cancellationToken);

        #endregion Photo Repository Management Methods

        #region Group Repository Management Methods

        /// <summary>
        ///     Set or update  group alias for the local user.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="groupAlias">The group alias to be associated with local user.
        /// Empty value indicates that the user wants to revert back to original DisplayName, if such exist otherwise to UserName.
        /// </param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        [NotNull]
        Task<ILocalUserGroupAliasId> SetGroupAliasAsync([NotNull] string groupId, [NotNull] string groupAlias);

        /// <summary>
        ///     Gets IDs of groups matching the specified search term.
        /// </summary>
        /// <param name="criteria">Criteria to use for searching for groups.</param>
        /// <param name="progressHandler">
        ///     The progress handler which is used to get search progress notifications.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token used to request incremental operation cancellation.
        /// </param>
        /// <returns>
        ///     An awaitable task which encapsulates search request status.
        ///     The task's progress can be observed by passing a progress handler as a parameter.
        /// </returns>
        [NotNull]
        Task<IncrementalOperationResult<string, DirectoryGroup>> SearchGroupsAsync([NotNull] string criteria, [NotNull] IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler,
            CancellationToken cancellationToken);

        #endregion Group Repository Management Methods

        #region Multiparty Chat Management Methods
        
        /// <summary>
        /// Creates the unique identifier for a multiparty chat.
        /// </summary>
        /// <returns>The multiparty chat identifier.</returns>
        string CreateMultipartyChatId();

        /// <summary>
        /// Creates the multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat identifier.</param>
        /// <param name="userIds">The invited user identifiers.</param>
        /// <param name="subject">The multiparty chat subject.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        Task<MultipartyChatCreationResult> CreateMultipartyChatAsync(string multipartyChatId, IEnumerable<string> userIds, string subject);

        /// <summary>
        /// Closes the multiparty chat.
        /// </summary>
        /// <param name="chatId">The multiparty chat identifier.</param>
        /// <remarks>Once a multiparty chat is closed, it cannot be reopened. In addition, once the chat is closed, the Joined method will return false as well as any messages sent will throw an error that the chat was not joined.</remarks>
        void CloseMultipartyChat(string chatId);
        
        /// <summary>
        ///     Attempts to join a multiparty chat with the specified identifier.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat identifier.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        Task<IMultipartyChatJoinResult> JoinMultipartyChatAsync(string multipartyChatId);

        /// <summary>
        ///     Invite participants into an existing multiparty chat session.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat identifier.</param>
        /// <param name="userIds">Identifiers of the invitees.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteMultipartyChatUsers(string multipartyChatId, IEnumerable<string> userIds);

        /// <summary>
        ///     Escalates an existing chat into a multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The chat identifier for the multiparty chat.</param>
        /// <param name="escalatingChatId">The chat identifier for the group/p2p chat being escalated.</param>
        /// <param name="subject">The multiparty chat subject.</param>
        /// <param name="invitedUserIds">The invitees.</param>
        /// <returns>
        ///     A task which represents Repository's asynchronous operation.
        /// </returns>
        Task<MultipartyChatEscalationResult> EscalateToMultipartyChatAsync(string multipartyChatId, string escalatingChatId, string subject, IEnumerable<string> invitedUserIds);

        #endregion Multiparty Chat Management Methods
    }
}
