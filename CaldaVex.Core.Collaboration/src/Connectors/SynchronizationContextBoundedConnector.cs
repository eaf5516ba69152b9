/*
 * Forwards every member of an IShimmableConnector to an inner instance through an
 * ISynchronizationContextPerimeter. Calls and property reads are handed to RunOutbound as lambdas
 * that take the inner connector as their argument. Progress handlers are wrapped by
 * CreateInboundProgressHandler, and events raised by the inner connector are re-raised on this
 * wrapper through RaiseInboundEvent. The constructor attaches one private handler to each inner
 * event. Dispose is guarded by a one-shot DisposalFlag: it removes those handlers and then
 * disposes the inner connector. Most members assert the flag first, so the usual order is
 * construct, call, then dispose once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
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
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Decorates a <see cref="IShimmableConnector" /> such that:
    /// - TAP async continuations always returns to outbound synchronization context.
    /// - Events are always raised in outbound synchronization context.
    /// - Progress handlers are always invoked in outbound synchronization context.
    /// </summary>
    public sealed class SynchronizationContextBoundedConnector : IShimmableConnector
    {
        /// <summary>
        /// Every call and property read on this inner connector goes through the perimeter's
        /// outbound context.
        /// </summary>
        private readonly IShimmableConnector connector;
        /// <summary>
        /// Every forwarding route goes through this one perimeter: RunOutbound for calls and reads,
        /// CreateInboundProgressHandler for progress callbacks and RaiseInboundEvent for events. It
        /// is set once in the constructor and never replaced, so all calls and events of one
        /// wrapper share it.
        /// </summary>
        private readonly ISynchronizationContextPerimeter perimeter;
        /// <summary>
        /// Records whether Dispose has run. Dispose sets it through TrySet, and the guarded members
        /// read it through AssertNotDisposed, so those two sides meet only through this object.
        /// </summary>
        private readonly DisposalFlag disposalFlag;

        /// <summary>
        /// Both the inner connector and the perimeter are required; a null for either fails before
        /// any event is subscribed.
        /// </summary>
        public SynchronizationContextBoundedConnector(IShimmableConnector connector, ISynchronizationContextPerimeter perimeter)
        {
            // The connector is checked before the perimeter, so when both are null the reported
            // failure concerns the connector argument.
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(perimeter, "perimeter");

            // The fields are assigned before RegisterEventHandlers runs. The handlers read
            // this.perimeter, which is therefore already in place by the time any of them can be
            // attached to an inner event.
            this.connector = connector;
            this.perimeter = perimeter;
            // A new flag per wrapper means disposal state belongs to this instance alone;
            // disposing the inner connector some other way does not set it. The string is only the
            // label handed to DisposalFlag.
            this.disposalFlag = new DisposalFlag("Synchronization Context Bounded Connector");

            // Subscribing here gives the inner connector a reference to this wrapper through each
            // handler. That reference lasts until Dispose unregisters, so an undisposed wrapper
            // stays reachable and keeps forwarding for as long as the inner connector lives.
            this.RegisterEventHandlers();
        }

        #region IConnector Event Implementations

        /// <summary>
        /// These are field-like events whose subscribers are separate from those of the inner
        /// connector. Each On... handler below reads one of them through a lambda and passes it to
        /// RaiseInboundEvent, so subscribing here is what makes a forwarded event visible to
        /// callers.
        /// </summary>
        public event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;

        public event EventHandler<ComposingStateChangedEventArgs> ComposingStateChanged;

        public event EventHandler<GroupPropertiesChangedEventArgs> GroupPropertiesChanged;

        /// <summary>
        /// The event is named GroupSessionKicked while its args type is GroupKickedEventArgs;
        /// OnGroupSessionKicked forwards it under this same name.
        /// </summary>
        public event EventHandler<GroupKickedEventArgs> GroupSessionKicked;

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged;

        /// <summary>
        /// GroupParticipantsChanged is plural while its args type is
        /// GroupParticipantChangedEventArgs; the handler that forwards it is OnParticipantsChanged.
        /// </summary>
        public event EventHandler<GroupParticipantChangedEventArgs> GroupParticipantsChanged;

        public event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;

        public event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;

        public event EventHandler<ContactAddedEventArgs> ContactAdded;

        public event EventHandler<ContactRemovedEventArgs> ContactRemoved;

        public event EventHandler<GroupAddedEventArgs> GroupAdded;

        public event EventHandler<GroupRemovedEventArgs> GroupRemoved;

        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;

        public event EventHandler<FilterAddedEventArgs> FilterAdded;

        public event EventHandler<FilterRemovedEventArgs> FilterRemoved;

        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated;

        public event EventHandler<InvitationReceivedEventArgs> InvitationReceived;

        public event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        public event EventHandler<DisconnectedEventArgs> Disconnected;

        public event EventHandler<SubscriberNotificationEventArgs> SubscriberNotificationReceived;

        public event EventHandler<MultipartyChatJoinedEventArgs> MultipartyChatJoined;

        public event EventHandler<MultipartyChatEndedEventArgs> MultipartyChatEnded;

        public event EventHandler<MultipartyChatInvitationReceivedEventArgs> MultipartyChatInvitationReceived;

        public event EventHandler<MultipartyChatLobbyEnteredEventArgs> MultipartyChatLobbyEntered;

        public event EventHandler<MultipartyChatParticipantsChangedEventArgs> MultipartyChatParticipantsChanged;

        public event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> MultipartyChatParticipantModalitiesChanged;

        public event EventHandler<MultipartyChatEscalationStartedEventArgs> MultipartyChatEscalationStarted;

        public event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> MultipartyChatActiveModalitiesChanged;

        public event EventHandler<ActiveEndpointChangedEventArgs> ActiveEndpointChanged;

        public event EventHandler<IncomingCallReceivedEventArgs> IncomingCallReceived;

        public event EventHandler<CallEndedEventArgs> CallEnded;

        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        public event EventHandler<IceServersConfigurationChangedEventArgs> IceServersConfigurationChanged;

        public event EventHandler<SetUserPhotoPermissionChangedEventArgs> SetUserPhotoPermissionChanged;

        public event EventHandler<GroupAliasChangedEventArgs> GroupAliasChanged;

        /// <summary>
        /// This is the last of 38 declared events, and each one has exactly one handler attached in
        /// RegisterEventHandlers. A new event needs a declaration here, a forwarding handler, and a
        /// matching line in both the register and unregister lists.
        /// </summary>
        public event EventHandler<LocalUserGroupAliasChangedEventArgs> LocalUserGroupAliasChanged;

        #endregion

        #region IConnector Property Implementations

        public SupportedModalities SupportedModalities
        {
            get
            {
                // Even synchronous property reads are marshalled outbound, so the inner connector
                // is only touched from that context.
                return this.perimeter.RunOutbound(c => c.SupportedModalities, this.connector);
            }
        }

        public string LocalUserId
        {
            get
            {
                return this.connector.LocalUserId;
            }
        }

        /// <summary>
        /// Nothing is cached: every read of GroupIdPrefix makes a fresh RunOutbound call and
        /// returns whatever the inner connector reports, null included.
        /// </summary>
        public string GroupIdPrefix
        {
            get
            {
                return this.perimeter.RunOutbound(c => c.GroupIdPrefix, this.connector);
            }
        }

        /// <summary>
        /// UserIdPrefix follows the same uncached path as GroupIdPrefix; the value is produced by
        /// the inner connector on each read.
        /// </summary>
        public string UserIdPrefix
        {
            get
            {
                return this.perimeter.RunOutbound(c => c.UserIdPrefix, this.connector);
            }
        }
        #endregion

        #region IConnector Method Implementations

        public void Dispose()
        {
            // TrySet succeeds for only one caller, so repeated or concurrent Dispose calls
            // unregister and dispose the inner connector at most once. Later calls do nothing.
            if (this.disposalFlag.TrySet())
            {
                // Unregistering comes before the inner connector is disposed. Any event the inner
                // connector raises while it shuts down is then not forwarded to subscribers of an
                // instance that is already marked disposed.
                this.UnregisterEventHandlers();

                // The wrapper takes ownership of the inner connector and disposes it, and that
                // disposal runs in the outbound context like every other call.
                this.perimeter.RunOutbound(c => c.Dispose(), this.connector);
            }
        }

        public Task<LogOnResult> LogOnAsync(System.Security.Claims.ClaimsIdentity claimsIdentity, PresenceState? presenceState)
        {
            // Each guarded member checks disposal first, so a disposed instance fails here and the
            // inner connector is never called.
            this.disposalFlag.AssertNotDisposed("Cannot get log on as this instance has been disposed.");
            // presenceState is nullable and goes through untouched, so any default used when it is
            // null comes from the inner connector. The lambda captures both arguments, and the
            // task RunOutbound hands back is the one the caller awaits.
            return this.perimeter.RunOutbound(c => c.LogOnAsync(claimsIdentity, presenceState), this.connector);
        }

        public Task LogOffAsync()
        {
            this.disposalFlag.AssertNotDisposed("Cannot get log off as this instance has been disposed.");
            // The wrapper keeps no logged-on state of its own. Calling LogOffAsync before
            // LogOnAsync, or calling it twice, is therefore handled only by the inner connector.
            return this.perimeter.RunOutbound(c => c.LogOffAsync(), this.connector);
        }

        public ChatType GetChatType(string chatId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot get chat type as this instance has been disposed.");
            // This is a synchronous member: the ChatType the lambda gets from the inner connector
            // is what RunOutbound returns and this method passes back.
            return this.perimeter.RunOutbound(c => c.GetChatType(chatId), this.connector);
        }

        /// <summary>
        /// GetMaxMessageLength and GetMaxStoryLength differ only in which inner member the lambda
        /// calls. Both return the inner connector's descriptor for the given chatType.
        /// </summary>
        public MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType)
        {
            this.disposalFlag.AssertNotDisposed("Cannot get max message length as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.GetMaxMessageLength(chatType), this.connector);
        }

        public MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType)
        {
            this.disposalFlag.AssertNotDisposed("Cannot get max story length as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.GetMaxStoryLength(chatType), this.connector);
        }

        public int GetMessageLength(ChatType chatType, IMessageContent messageContent)
        {
            this.disposalFlag.AssertNotDisposed("Cannot get message length as this instance has been disposed.");
            // The wrapper does no counting of its own. messageContent goes to the inner connector
            // as given, and the int it computes for this chatType is returned.
            return this.perimeter.RunOutbound(c => c.GetMessageLength(chatType, messageContent), this.connector);
        }

        /// <summary>
        /// The wrapped progress handler is created inside the lambda, so
        /// CreateInboundProgressHandler runs only when RunOutbound invokes it, once per search. A
        /// null handler stays null instead of being wrapped. The cancellation token is passed
        /// through with no link to anything in this class.
        /// </summary>
        public Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchHistoryAsync(
            HistorySearchOptions options,
            IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler,
            CancellationToken cancellationToken)
        {
            this.disposalFlag.AssertNotDisposed("Cannot search chat history as this instance has been disposed.");
            // The returned task comes from the call made in the outbound context; its
            // continuations return there, as the class summary describes.
            return this.perimeter.RunOutbound(
                c => c.SearchHistoryAsync(
                    options,
                    progressHandler != null ? this.perimeter.CreateInboundProgressHandler(progressHandler) : null,
                    cancellationToken),
                this.connector);
        }

        public Task<string> GetChatIdAsync(string chatName, ChatType chatType)
        {
            this.disposalFlag.AssertNotDisposed("Cannot get chat ID as this instance has been disposed.");
            // The lookup from chatName and chatType to an id is done entirely by the inner
            // connector; this wrapper neither caches nor validates either argument.
            return this.perimeter.RunOutbound(c => c.GetChatIdAsync(chatName, chatType), this.connector);
        }

        public Task<IEnumerable<IGroupMetadata>> GetGroupMetadataAsync(string groupId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot get group metadata as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.GetGroupMetadataAsync(groupId), this.connector);
        }

        /// <summary>
        /// messageCount is not range-checked here, so what a zero or negative count returns is up
        /// to the inner connector.
        /// </summary>
        public Task<IEnumerable<IMessage>> GetChatHistoryAsync(string chatId, int messageCount)
        {
            this.disposalFlag.AssertNotDisposed("Cannot get chat history as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.GetChatHistoryAsync(chatId, messageCount), this.connector);
        }

        public Task<JoinGroupResult> JoinGroupAsync(string groupId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot join group as this instance has been disposed.");
            // Group membership is not tracked here, so repeated joins, or a leave without a join,
            // all reach the inner connector unchanged.
            return this.perimeter.RunOutbound(c => c.JoinGroupAsync(groupId), this.connector);
        }

        public Task LeaveGroupAsync(string groupId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot leave group as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.LeaveGroupAsync(groupId), this.connector);
        }

        /// <summary>
        /// This overload calls the inner two-argument overload rather than the three-argument one
        /// with empty metadata. Whatever the inner connector does without metadata therefore stays
        /// its own choice.
        /// </summary>
        public Task<IMessage> SendMessageAsync(string chatId, IMessageContent message)
        {
            this.disposalFlag.AssertNotDisposed("Cannot send message as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SendMessageAsync(chatId, message), this.connector);
        }

        public Task<IMessage> SendMessageAsync(string chatId, IMessageContent message, IEnumerable<IMessageMetadata> metadata)
        {
            this.disposalFlag.AssertNotDisposed("Cannot send message as this instance has been disposed.");
            // metadata is passed by reference as the same enumerable. If it is lazy, it is
            // enumerated by the inner connector when the lambda runs, not here.
            return this.perimeter.RunOutbound(c => c.SendMessageAsync(chatId, message, metadata), this.connector);
        }

        public void NotifyComposing(string chatId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot notify composing as this instance has been disposed.");
            // For void members the value RunOutbound returns is discarded; the call is made only
            // for its effect on the inner connector.
            this.perimeter.RunOutbound(c => c.NotifyComposing(chatId), this.connector);
        }

        public void NotifyNotComposing(string chatId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot notify not composing as this instance has been disposed.");
            this.perimeter.RunOutbound(c => c.NotifyNotComposing(chatId), this.connector);
        }

        /// <summary>
        /// Closing a chat does not change event registration, so later events for that chat are
        /// still forwarded while the wrapper is not disposed.
        /// </summary>
        public void CloseChat(string chatId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot close chat as this instance has been disposed.");
            this.perimeter.RunOutbound(c => c.CloseChat(chatId), this.connector);
        }

        /// <summary>
        /// DeclineChatRequestAsync and AcceptChatRequestAsync take the same IRequestId and differ
        /// only in the inner member the lambda calls.
        /// </summary>
        public Task DeclineChatRequestAsync(IRequestId request)
        {
            this.disposalFlag.AssertNotDisposed("Cannot decline chat request this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.DeclineChatRequestAsync(request), this.connector);
        }

        public Task AcceptChatRequestAsync(IRequestId request)
        {
            this.disposalFlag.AssertNotDisposed("Cannot accept chat request this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.AcceptChatRequestAsync(request), this.connector);
        }

        /// <summary>
        /// userIds goes to the inner connector as the same enumerable, so a lazy sequence is
        /// enumerated inside the outbound call. subscriptionMode is passed through without a check.
        /// </summary>
        public Task SubscribeUsersAsync(IEnumerable<string> userIds, SubscriptionMode subscriptionMode)
        {
            this.disposalFlag.AssertNotDisposed("Cannot subscribe users as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SubscribeUsersAsync(userIds, subscriptionMode), this.connector);
        }

        /// <summary>
        /// Unlike the Search...Async methods, this one and the contact methods take no cancellation
        /// token. The progress handler is wrapped only when one is supplied, so null reaches the
        /// inner connector as null.
        /// </summary>
        public Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetUserMetadataAsync(
            IEnumerable<string> userIds,
            IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler)
        {
            this.disposalFlag.AssertNotDisposed("Cannot get user metadata as this instance has been disposed.");
            return this.perimeter.RunOutbound(
                c => c.GetUserMetadataAsync(
                    userIds,
                    progressHandler != null ? this.perimeter.CreateInboundProgressHandler(progressHandler) : null),
                this.connector);
        }

        public Task<IncrementalOperationResult<string, User>> SearchUsersAsync(
            string searchTerm,
            IProgress<QueryProgressNotification<string, User>> progressHandler,
            CancellationToken cancellationToken)
        {
            // The null check on the search term runs before the disposal check, so a null term is
            // rejected with the argument error even after Dispose.
            AssertionHelper.NotNull(searchTerm, "searchTerm");

            // Once both checks pass, searchTerm is captured by the lambda and is known to be
            // non-null when the inner connector receives it.
            this.disposalFlag.AssertNotDisposed("Cannot search for users as this instance has been disposed.");
            return this.perimeter.RunOutbound(
                c => c.SearchUsersAsync(
                    searchTerm,
                    progressHandler != null ? this.perimeter.CreateInboundProgressHandler(progressHandler) : null,
                    cancellationToken),
                this.connector);
        }

        /// <summary>
        /// presenceState here is a non-nullable PresenceState, unlike the optional one LogOnAsync
        /// accepts.
        /// </summary>
        public Task SetPresenceAsync(PresenceState presenceState)
        {
            this.disposalFlag.AssertNotDisposed("Cannot set presence as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SetPresenceAsync(presenceState), this.connector);
        }

        /// <summary>
        /// userNote is not filtered here; a null or empty note reaches the inner connector as
        /// given.
        /// </summary>
        public Task SetNoteAsync(string userNote)
        {
            this.disposalFlag.AssertNotDisposed("Cannot set presence as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SetNoteAsync(userNote), this.connector);
        }

        /// <summary>
        /// ResetPresenceAsync takes no arguments; which state it resets to is decided by the inner
        /// connector.
        /// </summary>
        public Task ResetPresenceAsync()
        {
            this.disposalFlag.AssertNotDisposed("Cannot reset presence as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.ResetPresenceAsync(), this.connector);
        }

        /// <summary>
        /// isEndpointActive goes through as given, and no local record of the active state is kept.
        /// Any ActiveEndpointChanged event therefore originates in the inner connector.
        /// </summary>
        public void SetActive(bool isEndpointActive)
        {
            this.disposalFlag.AssertNotDisposed("Cannot reset presence as this instance has been disposed.");
            this.perimeter.RunOutbound(c => c.SetActive(isEndpointActive), this.connector);
        }

        /// <summary>
        /// forceLatest is passed through unchanged. The wrapper keeps no copy of the dock, so each
        /// call reaches the inner connector whatever the flag says.
        /// </summary>
        public Task<IDockStructure> LoadDockAsync(bool forceLatest)
        {
            this.disposalFlag.AssertNotDisposed("Cannot load dock as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.LoadDockAsync(forceLatest), this.connector);
        }

        public Task<IEnumerable<IGroupPreference>> LoadGroupPreferencesAsync(bool forceLatest)
        {
            this.disposalFlag.AssertNotDisposed("Cannot load group preferences as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.LoadGroupPreferencesAsync(forceLatest), this.connector);
        }

        /// <summary>
        /// The Load...Async members share one shape: check disposal, forward forceLatest, and
        /// return the inner task. None of them store what they load.
        /// </summary>
        public Task<IEnumerable<IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            this.disposalFlag.AssertNotDisposed("Cannot load invitations as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.LoadInvitationsAsync(forceLatest), this.connector);
        }

        public Task<IEnumerable<IContactPreference>> LoadContactPreferencesAsync(bool forceLatest)
        {
            this.disposalFlag.AssertNotDisposed("Cannot load contacts as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.LoadContactPreferencesAsync(forceLatest), this.connector);
        }

        public Task<IEnumerable<IFilterPreference>> LoadFilterPreferencesAsync(bool forceLatest)
        {
            this.disposalFlag.AssertNotDisposed("Cannot load filters as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.LoadFilterPreferencesAsync(forceLatest), this.connector);
        }

        /// <summary>
        /// The result dictionary is the one the inner connector produces; what an empty preferences
        /// list yields is up to that connector.
        /// </summary>
        public Task<IDictionary<string, string>> LoadCustomPreferencesAsync(IEnumerable<string> preferences, bool forceLatest)
        {
            this.disposalFlag.AssertNotDisposed("Cannot custom preferences as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.LoadCustomPreferencesAsync(preferences, forceLatest), this.connector);
        }

        /// <summary>
        /// AddGroupsAsync takes whole SaveableGroupPreference items, while RemoveGroupsAsync below
        /// takes only string ids.
        /// </summary>
        public Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
        {
            this.disposalFlag.AssertNotDisposed("Cannot add groups as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.AddGroupsAsync(groups), this.connector);
        }

        public Task RemoveGroupsAsync(IEnumerable<string> groupIds)
        {
            this.disposalFlag.AssertNotDisposed("Cannot remove groups as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.RemoveGroupsAsync(groupIds), this.connector);
        }

        /// <summary>
        /// updates is forwarded as one enumerable, so a batch of mark-as-read updates becomes a
        /// single inner call.
        /// </summary>
        public Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
        {
            this.disposalFlag.AssertNotDisposed("Cannot mark as read as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.MarkAsReadAsync(updates), this.connector);
        }

        /// <summary>
        /// Only the last read invitation id is sent. The wrapper computes no range from it and
        /// leaves that to the inner connector.
        /// </summary>
        public Task MarkInvitationsAsReadAsync(IInvitationId lastReadInvitationId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot mark invitations as read as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.MarkInvitationsAsReadAsync(lastReadInvitationId), this.connector);
        }

        /// <summary>
        /// Progress for adding contacts is reported per string key. As in the other incremental
        /// methods, the wrapped handler is built only when one is supplied.
        /// </summary>
        public Task<IncrementalOperationResult<string, IContactPreference>> AddContactsAsync(
            IEnumerable<IContactPreference> contacts,
            IProgress<QueryProgressNotification<string, IContactPreference>> progressHandler)
        {
            this.disposalFlag.AssertNotDisposed("Cannot add contacts as this instance has been disposed.");
            return this.perimeter.RunOutbound(
                c => c.AddContactsAsync(
                    contacts,
                    progressHandler != null ? this.perimeter.CreateInboundProgressHandler(progressHandler) : null),
                this.connector);
        }

        /// <summary>
        /// RemoveContactsAsync takes ids while AddContactsAsync takes full preferences, yet both
        /// report IContactPreference progress and results.
        /// </summary>
        public Task<IncrementalOperationResult<string, IContactPreference>> RemoveContactsAsync(
            IEnumerable<string> contactIds,
            IProgress<QueryProgressNotification<string, IContactPreference>> progressHandler)
        {
            this.disposalFlag.AssertNotDisposed("Cannot remove contacts as this instance has been disposed.");
            return this.perimeter.RunOutbound(
                c => c.RemoveContactsAsync(
                    contactIds,
                    progressHandler != null ? this.perimeter.CreateInboundProgressHandler(progressHandler) : null),
                this.connector);
        }

        /// <summary>
        /// CreateFilterIdAsync is asynchronous while CreateMultipartyChatId below is synchronous;
        /// both get the new id from the inner connector.
        /// </summary>
        public Task<string> CreateFilterIdAsync()
        {
            this.disposalFlag.AssertNotDisposed("Cannot create a new filter ID as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.CreateFilterIdAsync(), this.connector);
        }

        public string CreateMultipartyChatId()
        {
            this.disposalFlag.AssertNotDisposed("Cannot create a new filter ID as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.CreateMultipartyChatId(), this.connector);
        }

        /// <summary>
        /// The stream is handed to the inner connector as is. This wrapper does not read, rewind or
        /// dispose it, and it passes the cancellation token through.
        /// </summary>
        public Task SetUserPhotoAsync(System.IO.Stream content, CancellationToken cancellationToken)
        {
            return this.perimeter.RunOutbound(c => c.SetUserPhotoAsync(content, cancellationToken), this.connector);
        }

        /// <summary>
        /// multipartyChatId is supplied by the caller and forwarded with userIds and subject in the
        /// same order; the wrapper adds no id of its own.
        /// </summary>
        public Task<MultipartyChatCreationResult> CreateMultipartyChatAsync(string multipartyChatId, IEnumerable<string> userIds, string subject)
        {
            this.disposalFlag.AssertNotDisposed("Cannot create a new multiparty chat as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.CreateMultipartyChatAsync(multipartyChatId, userIds, subject), this.connector);
        }

        /// <summary>
        /// CloseMultipartyChat is synchronous like CloseChat and returns nothing; event forwarding
        /// continues afterwards.
        /// </summary>
        public void CloseMultipartyChat(string chatId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot close multiparty chat as this instance has been disposed.");
            this.perimeter.RunOutbound(c => c.CloseMultipartyChat(chatId), this.connector);
        }

        public Task<IMultipartyChatJoinResult> JoinMultipartyChatAsync(string multipartyChatId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot join multiparty chat as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.JoinMultipartyChatAsync(multipartyChatId), this.connector);
        }

        /// <summary>
        /// The outer call is synchronous, yet it returns a dictionary of tasks keyed by string,
        /// each of which completes on its own.
        /// </summary>
        public IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteMultipartyChatUsers(
            string multipartyChatId,
            IEnumerable<string> userIds)
        {
            this.disposalFlag.AssertNotDisposed("Cannot join multiparty chat as this instance has been disposed.");
            // The dictionary and the per-user tasks it holds are returned as the inner connector
            // produced them; this method does not wrap the individual tasks.
            return this.perimeter.RunOutbound(c => c.InviteMultipartyChatUsers(multipartyChatId, userIds), this.connector);
        }

        /// <summary>
        /// All four arguments go to the inner connector in the same order. escalatingChatId and
        /// multipartyChatId are not compared or checked here.
        /// </summary>
        public Task<MultipartyChatEscalationResult> EscalateToMultipartyChatAsync(
            string multipartyChatId,
            string escalatingChatId,
            string subject,
            IEnumerable<string> invitedUserIds)
        {
            this.disposalFlag.AssertNotDisposed("Cannot escalate multiparty chat as this instance has been disposed.");
            return this.perimeter.RunOutbound(
                c => c.EscalateToMultipartyChatAsync(multipartyChatId, escalatingChatId, subject, invitedUserIds),
                this.connector);
        }

        public Task AddFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            this.disposalFlag.AssertNotDisposed("Cannot add filters as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.AddFiltersAsync(filters), this.connector);
        }

        /// <summary>
        /// RemoveFiltersAsync takes ids, while AddFiltersAsync and UpdateFiltersAsync take full
        /// IFilterPreference items.
        /// </summary>
        public Task RemoveFiltersAsync(IEnumerable<string> filterIds)
        {
            this.disposalFlag.AssertNotDisposed("Cannot remove filters as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.RemoveFiltersAsync(filterIds), this.connector);
        }

        public Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            this.disposalFlag.AssertNotDisposed("Cannot update filters as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.UpdateFiltersAsync(filters), this.connector);
        }

        /// <summary>
        /// SaveDockAsync takes the same IDockStructure type that LoadDockAsync returns, and it
        /// forwards it without inspecting it.
        /// </summary>
        public Task SaveDockAsync(IDockStructure dockStructure)
        {
            this.disposalFlag.AssertNotDisposed("Cannot save dock as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SaveDockAsync(dockStructure), this.connector);
        }

        /// <summary>
        /// SaveCustomPreferencesAsync takes an IDictionary&lt;string, string&gt;, the same type
        /// LoadCustomPreferencesAsync returns.
        /// </summary>
        public Task SaveCustomPreferencesAsync(IDictionary<string, string> preferences)
        {
            this.disposalFlag.AssertNotDisposed("Cannot save custom preferences as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SaveCustomPreferencesAsync(preferences), this.connector);
        }

        public Task<FileTransferResponse> DownloadFileAsync(IFileId fileId, string chatId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot download file as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.DownloadFileAsync(fileId, chatId), this.connector);
        }

        /// <summary>
        /// As with SetUserPhotoAsync, the content stream is handed over without being read or
        /// disposed here.
        /// </summary>
        public Task<FileTransferResponse> UploadFileAsync(string fileName, string chatId, System.IO.Stream content)
        {
            this.disposalFlag.AssertNotDisposed("Cannot upload file as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.UploadFileAsync(fileName, chatId, content), this.connector);
        }

        /// <summary>
        /// Each id conversion below returns what the inner connector computes. The wrapper adds
        /// only the disposal check and the outbound hop.
        /// </summary>
        public bool IsMessageIdSerializable(IMessageId messageId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot determine whether message ID is serializable as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.IsMessageIdSerializable(messageId), this.connector);
        }

        public string SerializeMessageId(IMessageId messageId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot serialize message ID as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SerializeMessageId(messageId), this.connector);
        }

        /// <summary>
        /// A string produced by SerializeMessageId comes back through the same inner connector
        /// here, so both directions run in the outbound context.
        /// </summary>
        public IMessageId DeserializeMessageId(string serializedMessageId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot deserialize message ID as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.DeserializeMessageId(serializedMessageId), this.connector);
        }

        public string SerializeFileId(IFileId fileId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot serialize message ID as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SerializeFileId(fileId), this.connector);
        }

        public IFileId DeserializeFileId(string serializedFileId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot deserialize file ID as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.DeserializeFileId(serializedFileId), this.connector);
        }

        public string SerializePhotoId(IPhotoId photoId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot serialize photo ID as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.SerializePhotoId(photoId), this.connector);
        }

        public IPhotoId DeserializePhotoId(string serializedPhotoId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot deserialize photo ID as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.DeserializePhotoId(serializedPhotoId), this.connector);
        }

        public Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot initialize user photo download as this instance has been disposed.");
            return this.perimeter.RunOutbound(c => c.InitializeUserPhotoDownloadAsync(photoId), this.connector);
        }

        /// <summary>
        /// OpenChat returns nothing and leaves event registration as it is, just like CloseChat.
        /// </summary>
        public void OpenChat(string chatId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot open chat as this instance has been disposed.");
            this.perimeter.RunOutbound(c => c.OpenChat(chatId), this.connector);
        }

        /// <summary>
        /// Both values are passed to the inner connector, which builds the IMessageId.
        /// GetUniqueMessageId and GetTimestamp take an IMessageId back to a long and a
        /// DateTimeOffset.
        /// </summary>
        public IMessageId GetGroupMessageId(long messageId, DateTimeOffset timestamp)
        {
            return this.perimeter.RunOutbound(c => c.GetGroupMessageId(messageId, timestamp), this.connector);
        }

        /// <summary>
        /// Invitations follow the same pattern: an int goes in here, and GetUniqueInvitationId
        /// turns an IInvitationId back into an int.
        /// </summary>
        public IInvitationId GetInvitationId(int invitationId)
        {
            return this.perimeter.RunOutbound(c => c.GetInvitationId(invitationId), this.connector);
        }

        public long GetUniqueMessageId(IMessageId messageId)
        {
            return this.perimeter.RunOutbound(c => c.GetUniqueMessageId(messageId), this.connector);
        }

        public DateTimeOffset GetTimestamp(IMessageId messageId)
        {
            return this.perimeter.RunOutbound(c => c.GetTimestamp(messageId), this.connector);
        }

        public int GetUniqueInvitationId(IInvitationId invitationId)
        {
            return this.perimeter.RunOutbound(c => c.GetUniqueInvitationId(invitationId), this.connector);
        }

        /// <summary>
        /// The call id is produced by the inner connector from chatId. The call methods below take
        /// that id together with the chat id.
        /// </summary>
        public string CreateCallId(string chatId)
        {
            return this.perimeter.RunOutbound(c => c.CreateCallId(chatId), this.connector);
        }

        /// <summary>
        /// initialOffer is an opaque string to this wrapper; it is not parsed or checked before the
        /// inner connector receives it.
        /// </summary>
        public Task StartCallAsync(string callId, string chatId, string initialOffer)
        {
            return this.perimeter.RunOutbound(c => c.StartCallAsync(callId, chatId, initialOffer), this.connector);
        }

        /// <summary>
        /// EndCall and RejectCall are synchronous, while starting, renegotiating, answering and
        /// accepting a call all return tasks.
        /// </summary>
        public void EndCall(string callId, string chatId)
        {
            this.perimeter.RunOutbound(c => c.EndCall(callId, chatId), this.connector);
        }

        public Task RenegotiateCallAsync(string callId, string chatId, string initialOffer)
        {
            return this.perimeter.RunOutbound(c => c.RenegotiateCallAsync(callId, chatId, initialOffer), this.connector);
        }

        public Task SendCallAnswerAsync(string callId, string chatId, string answer)
        {
            return this.perimeter.RunOutbound(c => c.SendCallAnswerAsync(callId, chatId, answer), this.connector);
        }

        public Task AcceptCallAsync(string callId, string chatId)
        {
            return this.perimeter.RunOutbound(c => c.AcceptCallAsync(callId, chatId), this.connector);
        }

        public void RejectCall(string callId, string chatId)
        {
            this.perimeter.RunOutbound(c => c.RejectCall(callId, chatId), this.connector);
        }

        /// <summary>
        /// The returned alias id comes from the inner connector; the wrapper keeps no alias state
        /// of its own.
        /// </summary>
        public Task<ILocalUserGroupAliasId> SetGroupAliasAsync(string groupId, string groupAlias)
        {
            return this.perimeter.RunOutbound(c => c.SetGroupAliasAsync(groupId, groupAlias), this.connector);
        }

        /// <summary>
        /// As in SearchHistoryAsync and SearchUsersAsync, the wrapped progress handler is created
        /// only for a non-null handler, and the token is passed through as given.
        /// </summary>
        public Task<IncrementalOperationResult<string, DirectoryGroup>> SearchGroupsAsync(string criteria, 
            IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler,
            CancellationToken cancellationToken)
        {
            return this.perimeter.RunOutbound(
                c => c.SearchGroupsAsync(
                    criteria,
                    progressHandler != null ? this.perimeter.CreateInboundProgressHandler(progressHandler) : null,
                    cancellationToken),
                this.connector);
        }

        #endregion

        /// <summary>
        /// The signature matches EventHandler&lt;T&gt;, which lets the method group be attached
        /// with += and later detached with -= in UnregisterEventHandlers. The incoming sender is
        /// not used.
        /// </summary>
        private void OnUserSubscriptionFailed(object sender, UserSubscriptionFailedEventArgs userSubscriptionFailedEventArgs)
        {
            // The event is passed as a lambda, so its delegate field is read only when the
            // perimeter calls the lambda, not when this handler runs. The sender is this wrapper
            // rather than the inner connector, so subscribers only ever see the decorated
            // instance.
            this.perimeter.RaiseInboundEvent(this, () => this.UserSubscriptionFailed, userSubscriptionFailedEventArgs);
        }

        /// <summary>
        /// Every handler below follows the same shape: it ignores the inner sender, passes this
        /// wrapper as sender, and hands the args object to RaiseInboundEvent without reading it.
        /// </summary>
        private void OnUserMetadataReceived(object sender, UserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.UserMetadataReceived, userMetadataReceivedEventArgs);
        }

        /// <summary>
        /// The handler name drops the Group prefix of the event it forwards,
        /// GroupParticipantsChanged.
        /// </summary>
        private void OnParticipantsChanged(object sender, GroupParticipantChangedEventArgs participantChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.GroupParticipantsChanged, participantChangedEventArgs);
        }

        /// <summary>
        /// The same naming gap applies here: this handler forwards
        /// GroupParticipantPrivilegeChanged.
        /// </summary>
        private void OnParticipantPrivilegeChanged(object sender, GroupParticipantPrivilegeChangedEventArgs participantPrivilegeChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.GroupParticipantPrivilegeChanged, participantPrivilegeChangedEventArgs);
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MessageReceived, messageReceivedEventArgs);
        }

        private void OnInvitationReceived(object sender, InvitationReceivedEventArgs invitationReceivedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.InvitationReceived, invitationReceivedEventArgs);
        }

        private void OnInvitationMarkedAsRead(object sender, InvitationMarkedAsReadEventArgs invitationMarkedAsReadEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.InvitationMarkedAsRead, invitationMarkedAsReadEventArgs);
        }

        private void OnIncomingChatStateChanged(object sender, IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.IncomingChatStateChanged, incomingChatStateChangedEventArgs);
        }

        private void OnGroupSessionKicked(object sender, GroupKickedEventArgs groupKickedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.GroupSessionKicked, groupKickedEventArgs);
        }

        private void OnGroupRemoved(object sender, GroupRemovedEventArgs groupRemovedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.GroupRemoved, groupRemovedEventArgs);
        }

        private void OnGroupPropertiesChanged(object sender, GroupPropertiesChangedEventArgs groupPropertiesChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.GroupPropertiesChanged, groupPropertiesChangedEventArgs);
        }

        private void OnGroupMarkedAsRead(object sender, GroupMarkedAsReadEventArgs groupMarkedAsReadEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.GroupMarkedAsRead, groupMarkedAsReadEventArgs);
        }

        private void OnGroupAdded(object sender, GroupAddedEventArgs groupAddedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.GroupAdded, groupAddedEventArgs);
        }

        private void OnFilterUpdated(object sender, FilterUpdatedEventArgs filterUpdatedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.FilterUpdated, filterUpdatedEventArgs);
        }

        private void OnFilterRemoved(object sender, FilterRemovedEventArgs filterRemovedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.FilterRemoved, filterRemovedEventArgs);
        }

        private void OnFilterAdded(object sender, FilterAddedEventArgs filterAddedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.FilterAdded, filterAddedEventArgs);
        }

        /// <summary>
        /// Disconnected is forwarded like any other event and does not set the disposal flag, so
        /// the wrapper keeps accepting calls after a disconnect.
        /// </summary>
        private void OnDisconnected(object sender, DisconnectedEventArgs disconnectedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.Disconnected, disconnectedEventArgs);
        }

        private void OnContactRemoved(object sender, ContactRemovedEventArgs contactRemovedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.ContactRemoved, contactRemovedEventArgs);
        }

        private void OnContactAdded(object sender, ContactAddedEventArgs contactAddedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.ContactAdded, contactAddedEventArgs);
        }

        private void OnComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.ComposingStateChanged, composingStateChangedEventArgs);
        }

        private void OnSubscriberNotificationReceived(object sender, SubscriberNotificationEventArgs subscriberNotificationEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.SubscriberNotificationReceived, subscriberNotificationEventArgs);
        }

        private void OnActiveEndpointChanged(object sender, ActiveEndpointChangedEventArgs activeEndpointChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.ActiveEndpointChanged, activeEndpointChangedEventArgs);
        }

        private void OnMultipartyChatJoined(object sender, MultipartyChatJoinedEventArgs multipartyChatJoinedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MultipartyChatJoined, multipartyChatJoinedEventArgs);
        }

        private void OnMultipartyChatEnded(object sender, MultipartyChatEndedEventArgs multipartyChatEndedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MultipartyChatEnded, multipartyChatEndedEventArgs);
        }

        private void OnMultipartyChatInvitationReceived(object sender, MultipartyChatInvitationReceivedEventArgs multipartyChatInvitationReceivedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MultipartyChatInvitationReceived, multipartyChatInvitationReceivedEventArgs);
        }

        private void OnMultipartyChatLobbyEntered(object sender, MultipartyChatLobbyEnteredEventArgs multipartyChatLobbyEnteredEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MultipartyChatLobbyEntered, multipartyChatLobbyEnteredEventArgs);
        }

        private void OnMultipartyChatParticipantsChanged(object sender, MultipartyChatParticipantsChangedEventArgs multipartyChatParticipantsChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MultipartyChatParticipantsChanged, multipartyChatParticipantsChangedEventArgs);
        }

        private void OnMultipartyChatParticipantModalitiesChanged(object sender, MultipartyChatParticipantModalitiesChangedEventArgs multipartyChatParticipantModalitiesChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MultipartyChatParticipantModalitiesChanged, multipartyChatParticipantModalitiesChangedEventArgs);
        }

        private void OnMultipartyChatEscalationStarted(object sender, MultipartyChatEscalationStartedEventArgs multipartyChatEscalationStartedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MultipartyChatEscalationStarted, multipartyChatEscalationStartedEventArgs);
        }

        /// <summary>
        /// Raises MultipartyChatActiveModalitiesChanged, not
        /// MultipartyChatParticipantModalitiesChanged; the two modality events have separate
        /// handlers.
        /// </summary>
        private void OnMultipartyChatModalitiesChanged(object sender, MultipartyChatActiveModalitiesChangedEventArgs multipartyChatActiveModalitiesChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.MultipartyChatActiveModalitiesChanged, multipartyChatActiveModalitiesChangedEventArgs);
        }

        private void OnCallOfferReceived(object sender, CallOfferReceivedEventArgs callOfferReceivedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.CallOfferReceived, callOfferReceivedEventArgs);
        }

        private void OnCallAnswerReceived(object sender, CallAnswerReceivedEventArgs callAnswerReceivedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.CallAnswerReceived, callAnswerReceivedEventArgs);
        }

        private void OnCallEnded(object sender, CallEndedEventArgs callEndedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.CallEnded, callEndedEventArgs);
        }

        private void OnIncomingCallReceived(object sender, IncomingCallReceivedEventArgs incomingCallReceivedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.IncomingCallReceived, incomingCallReceivedEventArgs);
        }

        private void OnIceServersConfigurationChanged(object sender, IceServersConfigurationChangedEventArgs iceServersConfigurationUpdatedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.IceServersConfigurationChanged, iceServersConfigurationUpdatedEventArgs);
        }

        private void OnSetUserPhotoPermissionChanged(object sender, SetUserPhotoPermissionChangedEventArgs setUserPhotoPermissionUpdatedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.SetUserPhotoPermissionChanged, setUserPhotoPermissionUpdatedEventArgs);
        }

        private void OnGroupAliasChanged(object sender, GroupAliasChangedEventArgs groupAliasChangedEventArgs)
        {
            this.perimeter.RaiseInboundEvent(this, () => this.GroupAliasChanged, groupAliasChangedEventArgs);
        }

        private void OnLocalUserGroupAliasChanged(object sender, LocalUserGroupAliasChangedEventArgs localUserGroupAliasChangedEventArgs)
        {
            // The handler for LocalUserGroupAliasChanged is separate from OnGroupAliasChanged
            // above, so each alias event keeps its own handler.
            this.perimeter.RaiseInboundEvent(this, () => this.LocalUserGroupAliasChanged, localUserGroupAliasChangedEventArgs);
        }

        /// <summary>
        /// Every subscription added here must have a matching removal in UnregisterEventHandlers.
        /// An unmatched one keeps forwarding after Dispose and keeps this wrapper reachable from
        /// the inner connector.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Each line attaches one method group to one inner event, so every inner event gets
            // exactly one handler from this wrapper. If this method ran twice, each forwarded
            // event would be raised twice.
            this.connector.ComposingStateChanged += this.OnComposingStateChanged;
            this.connector.ContactAdded += this.OnContactAdded;
            this.connector.ContactRemoved += this.OnContactRemoved;
            this.connector.Disconnected += this.OnDisconnected;
            this.connector.FilterAdded += this.OnFilterAdded;
            this.connector.FilterRemoved += this.OnFilterRemoved;
            this.connector.FilterUpdated += this.OnFilterUpdated;
            this.connector.GroupAdded += this.OnGroupAdded;
            this.connector.GroupMarkedAsRead += this.OnGroupMarkedAsRead;
            this.connector.GroupPropertiesChanged += this.OnGroupPropertiesChanged;
            this.connector.GroupRemoved += this.OnGroupRemoved;
            this.connector.GroupSessionKicked += this.OnGroupSessionKicked;
            this.connector.IncomingChatStateChanged += this.OnIncomingChatStateChanged;
            this.connector.InvitationMarkedAsRead += this.OnInvitationMarkedAsRead;
            this.connector.InvitationReceived += this.OnInvitationReceived;
            this.connector.MessageReceived += this.OnMessageReceived;
            // The privilege and participant events are attached to the handlers whose names drop
            // the Group prefix.
            this.connector.GroupParticipantPrivilegeChanged += this.OnParticipantPrivilegeChanged;
            this.connector.GroupParticipantsChanged += this.OnParticipantsChanged;
            this.connector.UserMetadataReceived += this.OnUserMetadataReceived;
            this.connector.UserSubscriptionFailed += this.OnUserSubscriptionFailed;
            this.connector.SubscriberNotificationReceived += this.OnSubscriberNotificationReceived;
            this.connector.ActiveEndpointChanged += this.OnActiveEndpointChanged;
            this.connector.MultipartyChatEnded += this.OnMultipartyChatEnded;
            this.connector.MultipartyChatJoined += this.OnMultipartyChatJoined;
            this.connector.MultipartyChatInvitationReceived += this.OnMultipartyChatInvitationReceived;
            this.connector.MultipartyChatLobbyEntered += this.OnMultipartyChatLobbyEntered;
            this.connector.MultipartyChatParticipantModalitiesChanged += this.OnMultipartyChatParticipantModalitiesChanged;
            this.connector.MultipartyChatParticipantsChanged += this.OnMultipartyChatParticipantsChanged;
            this.connector.MultipartyChatEscalationStarted += this.OnMultipartyChatEscalationStarted;
            // The active-modalities event is routed to OnMultipartyChatModalitiesChanged; the
            // names differ, so keep this pairing identical in both lists.
            this.connector.MultipartyChatActiveModalitiesChanged += this.OnMultipartyChatModalitiesChanged;
            // The call, configuration, photo-permission and alias events follow; they have no
            // counterpart in the multiparty block above.
            this.connector.IncomingCallReceived += this.OnIncomingCallReceived;
            this.connector.CallEnded += this.OnCallEnded;
            this.connector.CallAnswerReceived += this.OnCallAnswerReceived;
            this.connector.CallOfferReceived += this.OnCallOfferReceived;
            this.connector.IceServersConfigurationChanged += this.OnIceServersConfigurationChanged;
            this.connector.SetUserPhotoPermissionChanged += this.OnSetUserPhotoPermissionChanged;
            this.connector.GroupAliasChanged += this.OnGroupAliasChanged;
            this.connector.LocalUserGroupAliasChanged += this.OnLocalUserGroupAliasChanged;
        }

        /// <summary>
        /// This must mirror RegisterEventHandlers entry for entry, including the active-modalities
        /// pairing with OnMultipartyChatModalitiesChanged.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            // Removal uses the same method group on the same instance, so the delegate compares
            // equal to the one added at construction and is taken off the inner event.
            this.connector.ComposingStateChanged -= this.OnComposingStateChanged;
            this.connector.ContactAdded -= this.OnContactAdded;
            this.connector.ContactRemoved -= this.OnContactRemoved;
            this.connector.Disconnected -= this.OnDisconnected;
            this.connector.FilterAdded -= this.OnFilterAdded;
            this.connector.FilterRemoved -= this.OnFilterRemoved;
            this.connector.FilterUpdated -= this.OnFilterUpdated;
            this.connector.GroupAdded -= this.OnGroupAdded;
            this.connector.GroupMarkedAsRead -= this.OnGroupMarkedAsRead;
            this.connector.GroupPropertiesChanged -= this.OnGroupPropertiesChanged;
            this.connector.GroupRemoved -= this.OnGroupRemoved;
            this.connector.GroupSessionKicked -= this.OnGroupSessionKicked;
            this.connector.IncomingChatStateChanged -= this.OnIncomingChatStateChanged;
            this.connector.InvitationMarkedAsRead -= this.OnInvitationMarkedAsRead;
            this.connector.InvitationReceived -= this.OnInvitationReceived;
            this.connector.MessageReceived -= this.OnMessageReceived;
            this.connector.GroupParticipantPrivilegeChanged -= this.OnParticipantPrivilegeChanged;
            this.connector.GroupParticipantsChanged -= this.OnParticipantsChanged;
            this.connector.UserMetadataReceived -= this.OnUserMetadataReceived;
            this.connector.UserSubscriptionFailed -= this.OnUserSubscriptionFailed;
            this.connector.SubscriberNotificationReceived -= this.OnSubscriberNotificationReceived;
            this.connector.ActiveEndpointChanged -= this.OnActiveEndpointChanged;
            this.connector.MultipartyChatEnded -= this.OnMultipartyChatEnded;
            this.connector.MultipartyChatJoined -= this.OnMultipartyChatJoined;
            this.connector.MultipartyChatInvitationReceived -= this.OnMultipartyChatInvitationReceived;
            this.connector.MultipartyChatLobbyEntered -= this.OnMultipartyChatLobbyEntered;
            this.connector.MultipartyChatParticipantModalitiesChanged -= this.OnMultipartyChatParticipantModalitiesChanged;
            this.connector.MultipartyChatParticipantsChanged -= this.OnMultipartyChatParticipantsChanged;
            this.connector.MultipartyChatEscalationStarted -= this.OnMultipartyChatEscalationStarted;
            this.connector.MultipartyChatActiveModalitiesChanged -= this.OnMultipartyChatModalitiesChanged;
            this.connector.IncomingCallReceived -= this.OnIncomingCallReceived;
            this.connector.CallEnded -= this.OnCallEnded;
            this.connector.CallAnswerReceived -= this.OnCallAnswerReceived;
            this.connector.CallOfferReceived -= this.OnCallOfferReceived;
            this.connector.IceServersConfigurationChanged -= this.OnIceServersConfigurationChanged;
            this.connector.SetUserPhotoPermissionChanged -= this.OnSetUserPhotoPermissionChanged;
            this.connector.GroupAliasChanged -= this.OnGroupAliasChanged;
            // After this last removal, none of the handlers attached in RegisterEventHandlers
            // remain on the inner connector.
            this.connector.LocalUserGroupAliasChanged -= this.OnLocalUserGroupAliasChanged;
        }
    }
}
