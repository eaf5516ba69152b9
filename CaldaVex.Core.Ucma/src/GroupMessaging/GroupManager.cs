using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Collections;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Session;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    /// <summary>
    /// Manages the sessions for a group chat.
    /// </summary>
    internal sealed class GroupManager : IGroupManager
    {
        private readonly IGroupSessionFactory groupSessionFactory;
        private readonly PerformanceCounterBundle counterBundle;
        private readonly IDependencyResolver<string> localUserResolver = null;
        private readonly IEventReceivalProvider<ReceivedMessageEventData> messageReceiptProvider = null;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer = null;
        private readonly IServerTimeOffsetHelper serverTimeOffsetHelper = null;
        private readonly IMessageLengthLimitManager messageLengthLimitManager = null;
        private readonly IOrderingIdProvider messageOrderingIdProvider = null;
        private readonly IDependencyResolver<IMessageFormatter<MessageData, Wrappers.Collaboration.PersistentChat.IWrappedFormattedOutboundChatMessage>> messageFormatterDependencyResolver = null;
        private readonly IEndpointResolver<IGroupChatEndpointCollection<Wrappers.Collaboration.PersistentChat.IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver = null;
        private readonly IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver = null;
        private readonly ConcurrentDictionary<string, IGroupSession> groupSessions = new ConcurrentDictionary<string, IGroupSession>();
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Group Session Manager");

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupManager"/> class 
        /// using a custom <see cref="IGroupSessionFactory"/>.
        /// </summary>
        /// <param name="groupSessionFactory">The group session factory.</param>
        /// <param name="localUserResolver">The local user resolver.</param>
        /// <param name="counterBundle">The counter bundle.</param>
        /// <param name="messageReceiptProvider">An object that can be queried to process the receipt of a message received in a group.</param>
        /// <param name="asyncOperationBuffer">The buffer to add received message callback operations to.</param>
        /// <param name="serverTimeOffsetHelper">The helper to use to retrieve the server time of messages.</param>
        /// <param name="messageFormatterDependencyResolver">An object that resolves the message formatter.</param>
        /// <param name="messageLengthLimitManager">The message length limit manager.</param>
        /// <param name="messageOrderingIdProvider">A provider of IDs for message ordering.</param>
        /// <param name="groupChatEndpointCollectionResolver">An object that resolves the group chat endpoint collection.</param>
        /// <param name="groupPoolAffinityAddressResolver">An object that resolves the address of the group pool that should host a group.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="groupSessionFactory"/> is null.</exception>
        public GroupManager(
            IGroupSessionFactory groupSessionFactory, 
            IDependencyResolver<string> localUserResolver, 
            PerformanceCounterBundle counterBundle, 
            IEventReceivalProvider<ReceivedMessageEventData> messageReceiptProvider,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            IServerTimeOffsetHelper serverTimeOffsetHelper, 
            IDependencyResolver<IMessageFormatter<MessageData, Wrappers.Collaboration.PersistentChat.IWrappedFormattedOutboundChatMessage>> messageFormatterDependencyResolver,
            IMessageLengthLimitManager messageLengthLimitManager, 
            IOrderingIdProvider messageOrderingIdProvider, 
            IEndpointResolver<IGroupChatEndpointCollection<Wrappers.Collaboration.PersistentChat.IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver,
            IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver)
        {
            AssertionHelper.NotNull(groupSessionFactory, "groupSessionFactory");
            AssertionHelper.NotNull(localUserResolver, "localUserResolver");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            AssertionHelper.NotNull(messageReceiptProvider, "messageReceiptProvider");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(serverTimeOffsetHelper, "serverTimeOffsetHelper");
            AssertionHelper.NotNull(messageFormatterDependencyResolver, "messageFormatterDependencyResolver");
            AssertionHelper.NotNull(messageLengthLimitManager, "messageLengthLimitManager");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
            AssertionHelper.NotNull(groupChatEndpointCollectionResolver, "groupChatEndpointCollectionResolver");
            AssertionHelper.NotNull(groupPoolAffinityAddressResolver, "groupPoolAffinityAddressResolver");

            this.groupSessionFactory = groupSessionFactory;
            this.localUserResolver = localUserResolver;
            this.counterBundle = counterBundle;
            this.messageReceiptProvider = messageReceiptProvider;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.serverTimeOffsetHelper = serverTimeOffsetHelper;
            this.messageFormatterDependencyResolver = messageFormatterDependencyResolver;
            this.messageLengthLimitManager = messageLengthLimitManager;
            this.messageOrderingIdProvider = messageOrderingIdProvider;
            this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
            this.groupPoolAffinityAddressResolver = groupPoolAffinityAddressResolver;
        }

        /// <summary>
        /// Occurs when a message is received in a group session.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Occurs when the properties of a group change.
        /// </summary>
        public event EventHandler<GroupPropertiesChangedEventArgs> GroupPropertiesChanged;

        /// <summary>
        /// Occurs when a participant of a group changes.
        /// </summary>
        public event EventHandler<GroupParticipantChangedEventArgs> GroupParticipantsChanged;

        /// <summary>
        /// Occurs when a participant in a group changes privilege.
        /// </summary>
        public event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged;

        /// <summary>
        /// Occurs when the local endpoint is kicked from a group.
        /// </summary>
        public event EventHandler<GroupKickedEventArgs> GroupKicked;

        /// <summary>
        /// Disposes the group session manager
        /// </summary>
        public void Dispose()
        {
            // TrySet succeeds only for the first caller, so a second or concurrent Dispose returns
            // here and never disposes the sessions twice.
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            // This query is lazy and runs over the live ConcurrentDictionary. Its enumerator
            // tolerates sessions being added or removed by a concurrent kick or leave, so the loop
            // never throws for that reason.
            var groupSessionsClone = this.groupSessions.Select(gs => gs.Value);
            foreach (IGroupSession groupSession in groupSessionsClone)
            {
                // Handlers are detached before Dispose, so any event the session raises while
                // shutting down is not relayed to this manager's subscribers.
                this.UnregisterEventHandlers(groupSession);
                groupSession.Dispose();
            }
        }

        /// <summary>
        /// Gets the ID of a group by name.
        /// </summary>
        /// <param name="groupName">The name of the group</param>
        /// <returns>The group ID of the group.</returns>
        /// <exception cref="GetGroupMetadataException">Thrown if an error occurs 
        /// while getting the group metadata.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the group is not joined, 
        /// or a response was not received from the server within an operation-specific timeout.</exception>
        /// <exception cref="Common.Authentication.AuthenticationFailedException">Thrown if an error occurred while authenticating with the server.</exception>
        public async Task<string> GetGroupIdByNameAsync(string groupName)
        {
            AssertionHelper.NotNullOrEmpty(groupName, "groupName");
            this.disposalFlag.AssertNotDisposed("Cannot get chat ID as the group manager has been disposed.");

            // This is checked before the lookup counter is incremented, so a call rejected here is
            // not counted.
            if (!this.groupChatEndpointCollectionResolver.EndpointIsEstablished)
            {
                throw new InvalidOperationException("Cannot get group ID as the underlying endpoint has not been established.");
            }

            // The counter counts lookup attempts, not successful ones. It is incremented before
            // any endpoint is queried.
            this.counterBundle.GroupIdLookupsCounter.Increment(1L);

            try
            {
                var endpoints = this.groupChatEndpointCollectionResolver.Dependency.GetEndpoints();
                // Endpoints are searched in the order the collection returns them. The first
                // endpoint whose browse returns any snapshot decides the result, and later
                // endpoints are not queried.
                foreach (var endpoint in endpoints)
                {
                    // The browse matches by criteria, so it can return rooms whose names only
                    // resemble the requested one. The exact match is applied below.
                    var snapShots = await endpoint.BrowseChatRoomsByCriteriaAsync(groupName, false, null);
                    if (snapShots.Any())
                    {
                        // Names are compared ordinally and case-insensitively, so "Sales" and
                        // "SALES" match. If several snapshots qualify, the first one returned
                        // wins.
                        var match = snapShots.FirstOrDefault(snapshot => 
                            snapshot.Name.Equals(groupName, StringComparison.OrdinalIgnoreCase));
                        if (match == null)
                        {
                            // At least one snapshot came back but none had the exact name. This is
                            // reported as GroupNotFound, the same as an empty search.
                            throw new GetGroupMetadataException("Cannot retrieve group ID as the group search returned no results.", GroupOperationFailureReason.GroupDoesNotExist);
                        }

                        // The room URI is normalized and validated as a group chat ID, so callers
                        // get the same ID format that the other methods in this class take as
                        // groupId.
                        return ChatIdHelper.NormalizeAndValidate(match.ChatRoomUri.AbsoluteUri, ChatType.Group);
                    }
                }

                // Reached when every endpoint returned an empty result, or when there are no
                // endpoints at all.
                throw new GetGroupMetadataException("Cannot retrieve group ID as the group search returned no results.", GroupOperationFailureReason.GroupDoesNotExist);
            }
            catch (WrappedChatServerConnectionException ex)
            {
                // A lost server connection is reported as InvalidOperationException rather than as
                // a metadata failure, which matches the documented "not established" contract.
                throw new InvalidOperationException("Failed to get chat ID by name as a connection to messaging system is not established. See the inner exception for details.", ex);
            }
            catch (WrappedRealTimeException ex)
            {
                throw new GetGroupMetadataException("Failed to get chat ID by name. See the inner exception for details.", ex, GroupOperationFailureReason.Unknown);
            }
            catch (WrappedCommandFailedException ex)
            {
                // Only a server-busy command failure gets its own ServerBusy reason, so callers
                // can tell a retryable condition from other failures.
                if (GroupChatErrorHelper.IsServerBusyException(ex))
                {
                    throw new GetGroupMetadataException("Failed to get group ID by name as the server is busy. See the inner exception for details.", ex, GroupOperationFailureReason.ServerBusy);
                }

                throw new GetGroupMetadataException("Failed to get chat ID by name. See the inner exception for details.", ex, GroupOperationFailureReason.Unknown);
            }
            catch (InvalidOperationException ex)
            {
                // InvalidOperationException from the resolver or an endpoint is re-wrapped so that
                // the message states the connection cause. The original stays available as the
                // inner exception.
                throw new InvalidOperationException("Failed to get chat ID by name as a connection to messaging system is not established. See the inner exception for details.", ex);
            }
        }

        /// <summary>
        /// Gets the metadata of a group.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        /// <returns>The metadata of the group.</returns>
        /// <exception cref="GetGroupMetadataException">Thrown when an error occurs while getting group metadata.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the group is not joined, 
        /// or a response was not received from the server within an operation-specific timeout.</exception>
        /// <exception cref="Common.Authentication.AuthenticationFailedException">Thrown if an error occurred while authenticating with the server.</exception>
        public async Task<IEnumerable<IGroupMetadata>> GetGroupMetadataAsync(string groupId)
        {
            AssertionHelper.NotNullOrEmpty(groupId, "groupId");
            this.disposalFlag.AssertNotDisposed("Cannot get group metadata as the group manager has been disposed.");

            // The endpoint is checked before pool resolution, because the resolver's Dependency is
            // used right after the address is obtained.
            if (!this.groupChatEndpointCollectionResolver.EndpointIsEstablished)
            {
                throw new InvalidOperationException("Cannot get group metadata as the underlying endpoint has not been established.");
            }

            try
            {
                // The group is served by the pool that hosts it, so the address is resolved per
                // group rather than using an arbitrary endpoint.
                var address = await this.groupPoolAffinityAddressResolver.GetPoolAddressAsync(groupId);
                // The address must form an absolute URI, otherwise the Uri constructor throws
                // UriFormatException. That exception is not one of the types caught below.
                var groupChatEndpoint = this.groupChatEndpointCollectionResolver.Dependency.GetEndpoint(new Uri(address));

                // The normalized URI built here has the same form as the IDs returned by
                // GetGroupIdByNameAsync.
                var groupChatUri = ChatIdHelper.CreateNormalizedUri(groupId, ChatType.Group);
                var fetchedGroupChat = await groupChatEndpoint.GroupChatServices.ChatRoomManagementServices.GetChatRoomAsync(groupChatUri);

                // Metadata is always returned in the order name, topic, description, add-in. When
                // the room has no add-in, the add-in entry carries a null value instead of being
                // left out.
                return EnumerableUtilities.CreateEnumerable<IGroupMetadata>(
                        new NameMetadata(fetchedGroupChat.Name),
                        new TopicMetadata(fetchedGroupChat.Topic),
                        new DescriptionMetadata(fetchedGroupChat.Description),
                        new AddInMetadata(fetchedGroupChat.AddIn?.UriString));
            }
            catch (WrappedChatServerConnectionException ex)
            {
                throw new InvalidOperationException("Failed to get group metadata as a connection to messaging system is not established. See the inner exception for details.", ex);
            }
            catch (WrappedRealTimeException ex)
            {
                throw new GetGroupMetadataException("Failed to get group metadata. See the inner exception for details.", ex, GroupOperationFailureReason.Unknown);
            }
            catch (WrappedCommandFailedException ex)
            {
                if (GroupChatErrorHelper.IsServerBusyException(ex))
                {
                    throw new GetGroupMetadataException("Failed to get group metadata as the server is busy. See the inner exception for details.", ex, GroupOperationFailureReason.ServerBusy);
                }

                throw new GetGroupMetadataException("Failed to get group metadata. See the inner exception for details.", ex, GroupOperationFailureReason.Unknown);
            }
            catch (InvalidOperationException ex)
            {
                throw new InvalidOperationException("Failed to get group metadata. See the inner exception for details.", ex);
            }
        }

        /// <summary>
        /// Joins a group hosted on the server.
        /// </summary>
        /// <param name="groupId">The ID of the group to join</param>
        /// <returns>An object describing the join result.</returns>
        /// <exception cref="InvalidOperationException">Thrown if a group session with <paramref name="groupId"/> already exists, 
        /// the endpoint has not been established, or a response was not received from the server within an operation-specific timeout.</exception>
        /// <exception cref="Common.Authentication.AuthenticationFailedException">Thrown if an error occurred while authenticating with the server.</exception>
        public async Task<JoinGroupResult> JoinGroupAsync(string groupId)
        {
            AssertionHelper.NotNullOrEmpty(groupId, "groupId");
            this.disposalFlag.AssertNotDisposed("Cannot join group as the group manager has been disposed.");

            // Joining needs the message formatter as well, because the formatter is handed to the
            // new session. A join without one is rejected as though the endpoint were not ready.
            if (!this.groupChatEndpointCollectionResolver.EndpointIsEstablished || this.messageFormatterDependencyResolver.Dependency == null)
            {
                throw new InvalidOperationException("Cannot join group as the underlying endpoint has not been established.");
            }

            var groupChatEndpointCollection = this.groupChatEndpointCollectionResolver.Dependency;
            Wrappers.Collaboration.PersistentChat.IWrappedGroupChatEndpoint groupChatEndpoint;
            try
            {
                var address = await this.groupPoolAffinityAddressResolver.GetPoolAddressAsync(groupId);
                // The endpoint collection may return null for a pool that is not connected. That
                // case is handled just below rather than surfacing later as a
                // NullReferenceException.
                groupChatEndpoint = groupChatEndpointCollection.GetEndpoint(new Uri(address));

                if (groupChatEndpoint == null)
                {
                    // This GroupJoinException is thrown inside the try but is not one of the
                    // caught types, so it propagates unchanged.
                    throw new GroupJoinException($"Cannot join group with ID '{groupId}' as the group pool hosting the group is not connected.", GroupOperationFailureReason.Unknown);
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new GroupJoinException($"Cannot join group with ID '{groupId}' as the group pool address could not be resolved.", ex, GroupOperationFailureReason.Unknown);
            }
            catch (ResolveGroupPoolAddressException ex)
            {
                // Only a resolver failure of GroupNotFound keeps that reason. Every other resolver
                // failure becomes UnknownFailure.
                var reason = ex.FailureReason == ResolveGroupPoolAddressFailureReason.PoolNotFound ? GroupOperationFailureReason.GroupDoesNotExist : GroupOperationFailureReason.Unknown;
                throw new GroupJoinException($"Cannot join group with ID '{groupId}' as the group pool address could not be resolved.", ex, reason);
            }

            // The display name is read from the endpoint's server configuration and passed into
            // the session, which ties the session to the pool that hosts the group.
            var endpointDisplayName = groupChatEndpoint.GroupChatServices.ServerConfiguration.DisplayName;
            // The session is created before the duplicate check. A losing concurrent join
            // therefore builds a chat room session that is disposed at once.
            var groupSession = this.groupSessionFactory.CreateGroupSession(
                groupId,
                groupChatEndpoint.CreateChatRoomSession(),
                this.localUserResolver,
                this.serverTimeOffsetHelper,
                this.messageLengthLimitManager,
                this.messageFormatterDependencyResolver.Dependency,
                this.messageReceiptProvider,
                this.asyncOperationBuffer,
                this.messageOrderingIdProvider,
                endpointDisplayName);

            // The session is registered before the server join. This makes TryAdd the single point
            // that rejects a second join of the same groupId, including a concurrent one.
            if (!this.groupSessions.TryAdd(groupId, groupSession))
            {
                // The losing session was never registered or joined, so disposing it is enough.
                // The existing session under this ID is left untouched.
                groupSession.Dispose();
                throw new InvalidOperationException("Cannot join group with ID '" + groupId + "' as the group has already been joined.");
            }

            // Handlers are attached before JoinAsync so that messages or kicks raised while
            // joining are already relayed.
            this.RegisterEventHandlers(groupSession);

            try
            {
                // Callers can send or read history on this session while JoinAsync is still
                // running, because the session is already in the dictionary.
                return await groupSession.JoinAsync();
            }
            catch
            {
                // A kick during the join may already have removed and disposed the session.
                // TryRemove then fails, and nothing is disposed twice.
                if (this.groupSessions.TryRemove(groupId, out groupSession))
                {
                    this.UnregisterEventHandlers(groupSession);
                    groupSession.Dispose();
                }

                // The original exception is rethrown with its stack trace after the failed session
                // has been cleaned up.
                throw;
            }
        }

        /// <summary>
        /// Leaves a group hosted on the server.
        /// </summary>
        /// <param name="groupId">ID of the group instance</param>
        /// <exception cref="InvalidOperationException">Thrown if the specified group does not exist, 
        /// the localEndpoint is not established, or a response was not received from the server within an operation-specific timeout.</exception>
        /// <exception cref="Common.Authentication.AuthenticationFailedException">Thrown if an error occurred while authenticating with the server.</exception>
        public async Task LeaveGroupAsync(string groupId)
        {
            AssertionHelper.NotNullOrEmpty(groupId, "groupId");
            this.disposalFlag.AssertNotDisposed("Cannot leave group as group manager has been disposed.");

            IGroupSession groupSession;
            // Only sessions in the dictionary can be left. A group that was kicked, or whose join
            // failed, is reported as not existing.
            if (!this.groupSessions.TryGetValue(groupId, out groupSession))
            {
                throw new InvalidOperationException("Cannot leave group with ID '" + groupId + "' as the group does not exist.");
            }

            // The session stays registered while leaving, so events that arrive during the leave
            // are still relayed. If LeaveAsync throws, the session is kept and handlers stay
            // attached.
            await groupSession.LeaveAsync();

            // TryRemove decides which path cleans up, so a kick and a leave racing each other
            // dispose the session only once.
            if (this.groupSessions.TryRemove(groupId, out groupSession))
            {
                Logger.Verbose("Completing leaving of group session '{0}' by cleaning up group session.", groupId);
                this.UnregisterEventHandlers(groupSession);
                groupSession.Dispose();
            }
            else
            {
                // If an event like kick out has been raised in the same time, the group session will be disposed as soon as received.
                // So there is no need to dispose it again here.
                Logger.Verbose("Skipping cleaning up of newly left group session '{0}' as the group session has already been disposed.", groupId);
            }
        }

        /// <summary>
        /// Sends a message to a group.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        /// <param name="message">The message to send.</param>
        /// <param name="metadata">The message metadata.</param>
        /// <returns>A task representing the operation</returns>
        /// <exception cref="InvalidOperationException">Thrown if the group is not joined, the
        /// local endpoint is not established, or a response was not received from the server within an operation-specific timeout.</exception>
        /// <exception cref="Common.Authentication.AuthenticationFailedException">Thrown if an error occurred while authenticating with the server.</exception>
        public Task<IMessage> SendMessageAsync(string groupId, IMessageContent message, IEnumerable<IMessageMetadata> metadata)
        {
            AssertionHelper.NotNullOrEmpty(groupId, "groupId");
            AssertionHelper.NotNull(message, "message");
            AssertionHelper.NotNull(metadata, "metadata");
            this.disposalFlag.AssertNotDisposed("Cannot send message as this instance has been disposed.");

            IGroupSession groupSession;
            // The lookup and the send are not atomic. A leave or kick can dispose the session
            // between the lookup and the call.
            if (this.groupSessions.TryGetValue(groupId, out groupSession))
            {
                // The session's task is returned directly, so send failures surface to the caller
                // as they are and are not wrapped here.
                return groupSession.SendMessageAsync(message, metadata);
            }

            throw new InvalidOperationException("Could not send a message to chat with ID '" + groupId + "' as the group is not joined.");
        }

        /// <summary>
        /// Gets the chat message history.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        /// <param name="lines">The maximum number of messages to get.</param>
        /// <returns>The chat history of the group.</returns>
        /// <exception cref="InvalidOperationException">Thrown if the group is not joined.</exception>
        /// <exception cref="Common.Authentication.AuthenticationFailedException">Thrown if an error occurred while authenticating with the server.</exception>
        public Task<IEnumerable<IMessage>> GetChatHistoryAsync(string groupId, int lines)
        {
            AssertionHelper.NotNullOrEmpty(groupId, "groupId");
            this.disposalFlag.AssertNotDisposed("Cannot get chat history as this instance has been disposed.");

            IGroupSession groupSession;
            if (this.groupSessions.TryGetValue(groupId, out groupSession))
            {
                // The lines value is passed through without validation, so zero or negative values
                // are handled by the session.
                return groupSession.GetChatHistoryAsync(lines);
            }

            throw new InvalidOperationException("Could not get chat history for chat with ID '" + groupId + "' because the group is not joined.");
        }

        #region Helper Methods

        /// <summary>
        /// Registers event handlers against events of the specified group session.
        /// </summary>
        /// <param name="groupSession">The group session to register event handlers against.</param>
        private void RegisterEventHandlers(IGroupSession groupSession)
        {
            // Every handler registered here has a matching removal in UnregisterEventHandlers.
            // Keep the two lists in step.
            AssertionHelper.NotNull(groupSession, "groupSession");
            groupSession.GroupPropertiesChanged += this.OnGroupPropertiesChanged;
            groupSession.GroupSessionKicked += this.OnGroupSessionKicked;
            groupSession.MessageReceived += this.OnMessageReceived;
            groupSession.GroupParticipantPrivilegeChanged += this.OnGroupParticipantPrivilegeChanged;
            groupSession.GroupParticipantsChanged += this.OnGroupParticipantsChanged;
        }

        /// <summary>
        /// Un-registers event handlers against events of the specified group session.
        /// </summary>
        /// <param name="groupSession">The group session to unregister event handlers from.</param>
        private void UnregisterEventHandlers(IGroupSession groupSession)
        {
            AssertionHelper.NotNull(groupSession, "groupSession");
            groupSession.GroupPropertiesChanged -= this.OnGroupPropertiesChanged;
            groupSession.GroupSessionKicked -= this.OnGroupSessionKicked;
            groupSession.MessageReceived -= this.OnMessageReceived;
            groupSession.GroupParticipantPrivilegeChanged -= this.OnGroupParticipantPrivilegeChanged;
            groupSession.GroupParticipantsChanged -= this.OnGroupParticipantsChanged;
        }

        /// <summary>
        /// Event handler method for <see cref="IGroupSession.GroupParticipantsChanged"/> events.
        /// </summary>
        /// <param name="sender">The instance that sent the event.</param>
        /// <param name="participantChangedEventArgs">The event data.</param>
        private void OnGroupParticipantsChanged(object sender, GroupParticipantChangedEventArgs participantChangedEventArgs)
        {
            // Each relay method raises the manager's own event with this as the sender.
            // Subscribers therefore cannot tell which session raised it except through the event
            // data.
            EventUtilities.SafeRaise(this, ref this.GroupParticipantsChanged, participantChangedEventArgs);
        }

        /// <summary>
        /// Event handler method for <see cref="IGroupSession.GroupParticipantPrivilegeChanged"/> events.
        /// </summary>
        /// <param name="sender">The instance that sent the event.</param>
        /// <param name="participantPrivilegeChangedEventArgs">The event data.</param>
        private void OnGroupParticipantPrivilegeChanged(object sender, GroupParticipantPrivilegeChangedEventArgs participantPrivilegeChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref this.GroupParticipantPrivilegeChanged, participantPrivilegeChangedEventArgs);
        }

        /// <summary>
        /// Event handler method for <see cref="IGroupSession.MessageReceived"/> events.
        /// </summary>
        /// <param name="sender">The instance that sent the event.</param>
        /// <param name="messageReceivedEventArgs">The event data.</param>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref this.MessageReceived, messageReceivedEventArgs);
        }

        /// <summary>
        /// Event handler method for <see cref="IGroupSession.GroupSessionKicked"/> events.
        /// </summary>
        /// <param name="sender">The instance that sent the event.</param>
        /// <param name="groupKickedEventArgs">The event data.</param>
        private void OnGroupSessionKicked(object sender, GroupKickedEventArgs groupKickedEventArgs)
        {
            IGroupSession groupSession;
            // The session is located by the GroupId in the event data, not by sender.
            if (this.groupSessions.TryRemove(groupKickedEventArgs.GroupId, out groupSession))
            {
                Logger.Verbose("Handling kick of local user from group '{0}' by removing and cleaning up group session.", groupKickedEventArgs.GroupId);
                // The kicked session is removed and disposed before GroupKicked is raised.
                // Subscribers therefore already see the group as not joined.
                groupSession.Dispose();
            }
            else
            {
                Logger.Verbose("Handling kick of local user from group '{0}' by taking no action as the group session has already been removed.", groupKickedEventArgs.GroupId);
            }

            // GroupKicked is raised even when the session had already been removed, so subscribers
            // are notified of every kick the session reports.
            EventUtilities.SafeRaise(this, ref this.GroupKicked, groupKickedEventArgs);
        }

        /// <summary>
        /// Event handler method for <see cref="IGroupSession.GroupPropertiesChanged"/> events.
        /// </summary>
        /// <param name="sender">The instance that sent the event.</param>
        /// <param name="groupPropertiesChangedEventArgs">The event data.</param>
        private void OnGroupPropertiesChanged(object sender, GroupPropertiesChangedEventArgs groupPropertiesChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref this.GroupPropertiesChanged, groupPropertiesChangedEventArgs);
        }

        #endregion
    }
}
