/*
 * Tracks every private conversation with one remote user, together with its calls, ordered by a
 * timestamp sorting key. The first entry in that order is the one the code treats as most recent.
 * Incoming calls and outgoing IM, file transfer and audio calls all pass through
 * UnsafeAddCallToInternalCollections, which also keeps per-call composing flags and an index of
 * audio calls. An incoming chat that is not auto-accepted is recorded as a pending conversation
 * and as an ordered chat request; the accept, auto-accept, decline and termination paths drain
 * these and queue an Idle state once none remain. stateLock guards all shared state: composing,
 * incoming-chat and message events are queued on eventQueue under the lock, while
 * ConversationAdded, CallAdded and ConversationRemoved are raised after it is released.
 * FlushCallsAndDispose can run once, returns every known call and stops the event queue.
 */
namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Conversations.Archiving;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    /// <summary>
    /// Every public member that reads or changes the collections takes stateLock, either directly
    /// or through GetMostRecentConversation; RemoteUserId is set once and read without it.
    /// </summary>
    internal sealed class PrivateConversationAggregateStateProvider : IPrivateConversationAggregateStateProvider
    {
        /// <summary>
        /// Holds every conversation, pending or not, keyed by (timestamp, counter) and ordered by
        /// the injected comparer. Code throughout treats the first entry as the most recent, and
        /// lookups by conversation ID scan this list linearly.
        /// </summary>
        private readonly SortedList<TimestampUcmaConversationSortingKey, IConversation> sortedConversations;
        /// <summary>
        /// Incoming conversations still awaiting accept, auto-accept or decline, keyed by UCMA
        /// conversation ID with the default case-sensitive comparer. The values are the same
        /// IConversation instances held in sortedConversations, so removing a call through either
        /// collection changes both.
        /// </summary>
        private readonly IDictionary<string, IConversation> incomingInstantMessagingConversationsById;
        /// <summary>
        /// Last reported composing flag per IM call ID; the remote user counts as composing when
        /// any entry is true.
        /// </summary>
        private readonly IDictionary<string, bool> remoteComposingStateByCallId;
        /// <summary>
        /// Relaying audio calls indexed by their Id, read by GetCall and GetAllAudioCalls.
        /// </summary>
        private readonly IDictionary<string, IRelayingAudioCall> audioCallByCallId;

        private readonly ITimestampProvider timestampProvider;
        private readonly IEventRaisingQueue eventQueue;
        private readonly DisposalFlag disposalFlag;
        private readonly IOrderingIdProvider messageOrderingIdProvider;
        private readonly IMessageSequenceIdProvider messageSequenceIdProvider;
        private readonly IUniqueIdProvider uniqueIdProvider;
        private readonly IConversationIdUtilities conversationIdUtilities;
        private readonly IManagedFileTransferCallFactory managedFileTransferCallFactory;
        private readonly IRelayingAudioCallFactory relayingAudioCallFactory;
        /// <summary>
        /// Supplies the ordering part of each PrivateChatRequestId; it is a separate provider from
        /// the one used for message IDs.
        /// </summary>
        private readonly IOrderingIdProvider invitationOrderingIdProvider;
        /// <summary>
        /// Chat requests in the order they were queued. Accept and decline select the entries that
        /// compare at or before a given request, and each entry's RequestId is then looked up as a
        /// conversation ID in incomingInstantMessagingConversationsById.
        /// </summary>
        private readonly IList<PrivateChatRequestId> incomingPrivateChatRequests;

        /// <summary>
        /// Guards every collection and counter below; each Unsafe-prefixed method is only called
        /// with this lock held.
        /// </summary>
        private readonly object stateLock = new object();
        /// <summary>
        /// Counter folded into each sorting key. It increments on every added call and every
        /// received message, so no two keys built here share it even when their timestamps are
        /// equal.
        /// </summary>
        private int numberOfCallsAdded;
        /// <summary>
        /// ID of the front conversation as of the last received message; it seeds
        /// GetDerivedConversationId for new outgoing conversations. It stays null until a message
        /// arrives, and while it is null CreateConversationId is used instead.
        /// </summary>
        private string mostRecentConversationId;

        public PrivateConversationAggregateStateProvider(
            string remoteUserId,
            IComparer<TimestampUcmaConversationSortingKey> descendingTimestampComparer,
            IEventRaisingQueue eventQueue,
            ITimestampProvider timestampProvider,
            IOrderingIdProvider messageOrderingIdProvider,
            IMessageSequenceIdProvider messageSequenceIdProvider,
            IUniqueIdProvider uniqueIdProvider,
            IConversationIdUtilities conversationIdUtilities,
            IManagedFileTransferCallFactory managedFileTransferCallFactory,
            IRelayingAudioCallFactory relayingAudioCallFactory,
            IOrderingIdProvider invitationOrderingIdProvider)
        {
            AssertionHelper.NotNull(remoteUserId, "remoteUserId");
            AssertionHelper.NotNull(descendingTimestampComparer, "descendingTimestampComparer");
            AssertionHelper.NotNull(eventQueue, "eventQueue");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
            AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
            AssertionHelper.NotNull(messageSequenceIdProvider, "messageSequenceIdProvider");
            AssertionHelper.NotNull(conversationIdUtilities, "conversationIdUtilities");
            AssertionHelper.NotNull(managedFileTransferCallFactory, "managedFileTransferCallFactory");
            AssertionHelper.NotNull(relayingAudioCallFactory, "relayingAudioCallFactory");
            AssertionHelper.NotNull(invitationOrderingIdProvider, "invitationOrderingIdProvider");

            RemoteUserId = remoteUserId;
            this.disposalFlag = new DisposalFlag("Private Instant Messaging Conversation State Provider");
            // The injected comparer decides which entry comes first, and the rest of the class
            // treats that entry as the most recently used conversation.
            this.sortedConversations = new SortedList<TimestampUcmaConversationSortingKey, IConversation>(descendingTimestampComparer);
            this.incomingInstantMessagingConversationsById = new Dictionary<string, IConversation>();
            this.audioCallByCallId = new Dictionary<string, IRelayingAudioCall>();
            this.remoteComposingStateByCallId = new Dictionary<string, bool>();

            this.uniqueIdProvider = uniqueIdProvider;
            this.timestampProvider = timestampProvider;
            this.messageSequenceIdProvider = messageSequenceIdProvider;
            this.messageOrderingIdProvider = messageOrderingIdProvider;
            this.eventQueue = eventQueue;
            this.conversationIdUtilities = conversationIdUtilities;
            this.managedFileTransferCallFactory = managedFileTransferCallFactory;
            this.relayingAudioCallFactory = relayingAudioCallFactory;
            this.invitationOrderingIdProvider = invitationOrderingIdProvider;
            this.incomingPrivateChatRequests = new List<PrivateChatRequestId>();

            // Started here so events can be queued from the first call; FlushCallsAndDispose is
            // the only member that disposes it.
            this.eventQueue.Start();
        }

        public event EventHandler<PrivateConversationAddedEventArgs> ConversationAdded;

        public event EventHandler<PrivateConversationRemovedEventArgs> ConversationRemoved;

        public event EventHandler<PrivateConversationCallAddedEventArgs> CallAdded;

        public event EventHandler<ComposingStateChangedEventArgs> ComposingStateChanged;

        public event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public string RemoteUserId { get; }

        /// <summary>
        /// Adds an incoming file transfer call and returns whether it joined a conversation that
        /// already has a call in the Incoming or Establishing state. That result is passed on as
        /// immediatelyAutoAccepting, so such a call produces no chat request and no
        /// IncomingChatStateChanged event.
        /// </summary>
        public bool AddIncomingCall(IManagedFileTransferCall fileTransferCall, IEnumerable<IIncomingChatMetadata> incomingChatMetadata)
        {
            AssertionHelper.NotNull(fileTransferCall, "fileTransferCall");
            AssertionHelper.NotNull(incomingChatMetadata, "incomingChatMetadata");

            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot add incoming file transfer call as this instance has been disposed.");
                // Matches the conversation ID ignoring case; Value is null when no conversation
                // has this ID.
                var existingConversation = this.UnsafeGetConversationKeyValuePair(fileTransferCall.Conversation.Id);
                var conversationForImAlreadyExists = (existingConversation.Value != null)
                                    && existingConversation.Value.AllCalls.Any(
                                        c => c.State == WrappedCallState.Incoming || c.State == WrappedCallState.Establishing);

                this.AddIncomingCall(fileTransferCall, incomingChatMetadata, conversationForImAlreadyExists);
                return conversationForImAlreadyExists;
            }
        }

        /// <summary>
        /// Registers an incoming call and, unless it is being auto-accepted, marks its conversation
        /// as pending and queues an Incoming chat state. The incoming state is enqueued under the
        /// lock. ConversationAdded (only for a new conversation) and then CallAdded are raised
        /// after the lock is released.
        /// </summary>
        public void AddIncomingCall(IWrappedCall call, IEnumerable<IIncomingChatMetadata> incomingChatMetadata, bool immediatelyAutoAccepting)
        {
            AssertionHelper.NotNull(call, "call");
            AssertionHelper.NotNull(incomingChatMetadata, "incomingChatMetadata");

            AddCallResult result;
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot add incoming call as this instance has been disposed.");
                result = this.UnsafeAddCallToInternalCollections(call);
                var conversation = result.Conversation;

                if (!immediatelyAutoAccepting)
                {
                    // Stores the same conversation instance that sortedConversations holds,
                    // overwriting any existing pending entry for this ID.
                    this.incomingInstantMessagingConversationsById[call.Conversation.Id] = conversation;
                    // Each pending request gets the next invitation ordering ID, and accept and
                    // decline compare these IDs to pick every request up to a given one.
                    var ordering = this.invitationOrderingIdProvider.GetNextOrderingId();
                    var chatRequestId = new PrivateChatRequestId(this.RemoteUserId, call.Conversation.Id, ordering);
                    this.incomingPrivateChatRequests.Add(chatRequestId);
                    Logger.Verbose("Queuing incoming chat state changed event for conversation '{0}' with new request ID '{1}'.", this.RemoteUserId, chatRequestId);
                    this.eventQueue.Enqueue(
                        this,
                        () => this.IncomingChatStateChanged,
                        new IncomingChatStateChangedEventArgs(this.RemoteUserId, incomingChatMetadata, chatRequestId, IncomingChatState.Incoming, IncomingChatStateChangeReason.RequestReceived));
                }
            }

            // Raised after the lock is released, so handlers do not run while stateLock is held.
            if (result.IsNewConversation)
            {
                EventUtilities.SafeRaise(this, ref this.ConversationAdded, new PrivateConversationAddedEventArgs(result.Conversation));
            }

            EventUtilities.SafeRaise(this, ref this.CallAdded, new PrivateConversationCallAddedEventArgs(call));
        }

        /// <summary>
        /// Wraps an incoming audio call in a relaying call with the given ID and adds it. This path
        /// never records a chat request or queues an incoming chat state.
        /// </summary>
        public void AddIncomingCall(string callId, IWrappedAudioCall call, IEnumerable<IIncomingChatMetadata> incomingChatMetadata)
        {
            IRelayingAudioCall relayingAudioCall;
            AddCallResult result;

            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot add incoming audio call as this instance has been disposed");
                relayingAudioCall = this.relayingAudioCallFactory.CreateRelayingAudioCall(callId, call);
                result = this.UnsafeAddCallToInternalCollections(relayingAudioCall);
            }

            if (result.IsNewConversation)
            {
                EventUtilities.SafeRaise(this, ref this.ConversationAdded, new PrivateConversationAddedEventArgs(result.Conversation));
            }

            EventUtilities.SafeRaise(this, ref this.CallAdded, new PrivateConversationCallAddedEventArgs(relayingAudioCall));
        }

        /// <summary>
        /// Creates an outgoing IM call. It reuses the first conversation, in sort order, that
        /// already carries a relaying audio call but no IM call; otherwise it opens a new UCMA
        /// conversation on localEndpoint.
        /// </summary>
        public IWrappedInstantMessagingCall CreateNewCall(IWrappedLocalEndpoint localEndpoint)
        {
            AssertionHelper.NotNull(localEndpoint, "localEndpoint");
            // Checked before the lock is taken, unlike most members.
            this.disposalFlag.AssertNotDisposed("Cannot create new call as this instance has been disposed.");

            IWrappedInstantMessagingCall call;
            AddCallResult result;
            lock (this.stateLock)
            {
                var conversationWithoutAudio =
                    this.sortedConversations.FirstOrDefault(
                        cc => cc.Value.AllCalls.OfType<IRelayingAudioCall>().Any() && cc.Value.WrappedInstantMessagingCall == null)
                        .Value;
                var recentConversationId = this.mostRecentConversationId;
                // If no message has been received yet, a fresh ID is created. Otherwise the ID is
                // derived from the conversation that last received a message, not from the one
                // created last.
                var newConversationId = (recentConversationId == null) ? this.conversationIdUtilities.CreateConversationId() : this.conversationIdUtilities.GetDerivedConversationId(recentConversationId);
                 
                // When an audio conversation is reused, the computed ID is not used, and
                // UnsafeAddCallToInternalCollections finds that conversation and re-keys it
                // instead of creating a new entry.
                var wrappedConversation = conversationWithoutAudio?.WrappedConversation ?? localEndpoint.CreateConversation(string.Empty, newConversationId);
                call = wrappedConversation.CreateInstantMessagingCall();
                Logger.Verbose(
                    "Initializing a new remote instant messaging call '{0}' with user '{1}' using UCMA conversation ID '{2}' derived from recent UCMA conversation ID '{3}'.",
                    call.CallId,
                    this.RemoteUserId,
                    newConversationId,
                    recentConversationId ?? "<none>");
                result = this.UnsafeAddCallToInternalCollections(call);
            }

            if (result.IsNewConversation)
            {
                EventUtilities.SafeRaise(this, ref this.ConversationAdded, new PrivateConversationAddedEventArgs(result.Conversation));
            }

            EventUtilities.SafeRaise(this, ref this.CallAdded, new PrivateConversationCallAddedEventArgs(call));

            return call;
        }

        /// <summary>
        /// Creates an outgoing file transfer call. It reuses the first conversation in sort order
        /// that has no managed file transfer call, or opens a new UCMA conversation when every
        /// conversation has one or none exist.
        /// </summary>
        public IManagedFileTransferCall CreateNewFileTransferCall(IWrappedLocalEndpoint localEndpoint)
        {
            AssertionHelper.NotNull(localEndpoint, "localEndpoint");
            this.disposalFlag.AssertNotDisposed("Cannot create new file transfer call as this instance has been disposed.");

            IManagedFileTransferCall call;
            AddCallResult result;
            lock (this.stateLock)
            {
                var recentConversationId = this.mostRecentConversationId;
                var newConversationId = (recentConversationId == null) ? this.conversationIdUtilities.CreateConversationId() : this.conversationIdUtilities.GetDerivedConversationId(recentConversationId);

                var conversationWithoutOtherFileTransferCalls =
                    this.sortedConversations.FirstOrDefault(cc => !cc.Value.AllCalls.Any(c => c is IManagedFileTransferCall))
                        .Value;
                // sortedConversations also holds pending incoming conversations, so one of those
                // can be the conversation reused here.
                var wrappedConversation = conversationWithoutOtherFileTransferCalls?.WrappedConversation ?? localEndpoint.CreateConversation(string.Empty, newConversationId);
                var wrappedFileTransferCall = wrappedConversation.CreateFileTransferCall();
                // The factory wraps the raw UCMA call with the remote user ID, and the managed
                // wrapper is what gets stored and returned.
                call = this.managedFileTransferCallFactory.Create(wrappedFileTransferCall, this.RemoteUserId);
                Logger.Verbose(
                    "Initializing a new remote file transfer call '{0}' with user '{1}' using UCMA conversation ID '{2}' derived from recent UCMA conversation ID '{3}'.",
                    call.CallId,
                    this.RemoteUserId,
                    newConversationId,
                    recentConversationId ?? "<none>");
                result = this.UnsafeAddCallToInternalCollections(call);
            }

            if (result.IsNewConversation)
            {
                EventUtilities.SafeRaise(this, ref this.ConversationAdded, new PrivateConversationAddedEventArgs(result.Conversation));
            }

            EventUtilities.SafeRaise(this, ref this.CallAdded, new PrivateConversationCallAddedEventArgs(call));
            return call;
        }

        /// <summary>
        /// Creates an outgoing relaying audio call, considering only the front conversation. If the
        /// front conversation holds only an IM call, the audio call joins it. If it already holds
        /// an audio call, or there is no conversation, a new one is opened, even when an older
        /// conversation has no audio.
        /// </summary>
        public IRelayingAudioCall CreateNewAudioCall(string callId, IWrappedLocalEndpoint localEndpoint)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNull(localEndpoint, "localEndpoint");

            IRelayingAudioCall relayingAudioCall;
            AddCallResult result;
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot create new audio call as this instance has been disposed.");

                // FirstOrDefault on an empty list yields a default pair whose Value is null.
                var conversation = this.sortedConversations.FirstOrDefault().Value;
                var wrappedConversation = conversation?.WrappedConversation;

                var newConversationRequired = conversation == null || conversation.AllCalls.OfType<IRelayingAudioCall>().Any();
                if (newConversationRequired)
                {
                    var recentConversationId = this.mostRecentConversationId;
                    var newConversationId = (recentConversationId == null) ? this.conversationIdUtilities.CreateConversationId() : this.conversationIdUtilities.GetDerivedConversationId(recentConversationId);
                    wrappedConversation = localEndpoint.CreateConversation(string.Empty, newConversationId);
                }

                relayingAudioCall = this.relayingAudioCallFactory.CreateRelayingAudioCall(callId, wrappedConversation);
                result = this.UnsafeAddCallToInternalCollections(relayingAudioCall);
            }

            if (result.IsNewConversation)
            {
                EventUtilities.SafeRaise(this, ref this.ConversationAdded, new PrivateConversationAddedEventArgs(result.Conversation));
            }

            EventUtilities.SafeRaise(this, ref this.CallAdded, new PrivateConversationCallAddedEventArgs(relayingAudioCall));

            return relayingAudioCall;
        }

        /// <summary>
        /// Returns null for an unknown ID. There is no disposal check, and the map is not cleared
        /// on disposal, so it still answers after FlushCallsAndDispose.
        /// </summary>
        public IRelayingAudioCall GetCall(string callId)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");

            lock (this.stateLock)
            {
                IRelayingAudioCall call;
                return this.audioCallByCallId.TryGetValue(callId, out call) ? call : null;
            }
        }

        /// <summary>
        /// Accepts the given request together with every earlier pending one. Their conversations
        /// leave the pending set and are returned, but stay in sortedConversations. Returns null,
        /// not an empty list, when nothing is pending. Example: with pending r1 &lt; r2 &lt; r3 and
        /// r2 given, the conversations of r1 and r2 are returned; r3 stays pending, so no Idle
        /// event is queued.
        /// </summary>
        public IEnumerable<IConversation> GetConversationsForAccepting(PrivateChatRequestId privateChatRequestId)
        {
            AssertionHelper.NotNull(privateChatRequestId, "privateChatRequestId");
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot get the call collection for accepting as this instance has been disposed.");

                // The loop below removes from incomingPrivateChatRequests. Enumerating the lazy
                // query over that List while it changes would throw, which is why the results are
                // copied with ToList first.
                var allConversationsForAccept = this.UnsafeGetAllIncomingConversationsBefore(privateChatRequestId).ToList();
                if (!allConversationsForAccept.Any())
                {
                    Logger.Verbose("Found no previous incoming chat requests while retrieving conversations for chat request '{0}'.", privateChatRequestId);
                    return null;
                }

                Logger.Verbose("Retrieved '{0}' incoming conversations who will returned and removed for accepting from request '{1}'.", allConversationsForAccept.Count, privateChatRequestId);
                foreach (var c in allConversationsForAccept)
                {
                    // Once the last incoming conversation is gone, this queues a single
                    // IncomingChatState.Idle event with reason IncomingConversationsHandled.
                    this.UnsafeRemoveIncomingConversation(c.WrappedConversation.Id, IncomingChatStateChangeReason.AcceptedLocally);
                }

                return allConversationsForAccept;
            }
        }

        /// <summary>
        /// Moves a pending conversation straight to accepted when its IM call is auto-accepted.
        /// Returns null when the call's conversation is not pending.
        /// </summary>
        public IConversation GetConversationForAutoAccepting(IWrappedInstantMessagingCall instantMessagingCall)
        {
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");

            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot get conversation call collection for auto-accepting as this instance has been disposed.");

                string conversationId = instantMessagingCall.Conversation.Id;
                // This is an exact, case-sensitive key lookup, unlike the case-insensitive
                // matching in UnsafeGetConversationKeyValuePair.
                if (!this.incomingInstantMessagingConversationsById.ContainsKey(conversationId))
                {
                    Logger.Verbose(
                        "Unable to get incoming conversation call collection for call '{0}' in UCMA conversation '{1}' for auto-accepting in conversation with remote user '{2}' as the call does not belong to any existing incoming conversation call collections.",
                        instantMessagingCall.CallId,
                        conversationId,
                        this.RemoteUserId);
                    return null;
                }

                var incomingConversation = this.incomingInstantMessagingConversationsById[conversationId];
                // Removes the pending entry and its chat request, and queues Idle with reason
                // AutoAccepted if this was the last pending conversation; the conversation stays
                // in sortedConversations.
                this.UnsafeRemoveIncomingConversation(conversationId, IncomingChatStateChangeReason.AutoAccepted);
                return incomingConversation;
            }
        }

        /// <summary>
        /// Declines the given request and every earlier pending one, and returns all calls in those
        /// conversations for the caller to act on. The conversations themselves stay in
        /// sortedConversations.
        /// </summary>
        public IEnumerable<IWrappedCall> PurgeIncomingCallsForDeclining(PrivateChatRequestId privateChatRequestId)
        {
            AssertionHelper.NotNull(privateChatRequestId, "privateChatRequestId");
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot purge incoming call collection for declining as this instance has been disposed.");

                IConversation currentIncomingConversation;
                // The request's RequestId is used as a conversation ID. A request whose
                // conversation is no longer pending gets null back before anything is removed.
                if (!this.incomingInstantMessagingConversationsById.TryGetValue(privateChatRequestId.RequestId, out currentIncomingConversation))
                {
                    Logger.Verbose(
                        "Cannot decline incoming calls in conversation call collections with remote user '{0}' from chat request ID '{1}', as it is not a current valid request ID. ",
                        this.RemoteUserId,
                        privateChatRequestId);
                    return null;
                }

                var conversationsToDecline = this.UnsafeGetAllIncomingConversationsBefore(privateChatRequestId).ToList();
                if (!conversationsToDecline.Any())
                {
                    Logger.Verbose(
                        "Cannot decline incoming calls in conversation call collections with remote user '{0}' from chat request ID '{1}', as there are no incoming conversations for the request ID.",
                        this.RemoteUserId,
                        privateChatRequestId);
                    return null;
                }

                Logger.Verbose("Purging '{0}' incoming calls in conversation with remote user '{1}' with request ID '{2}' and queuing state changed event.", conversationsToDecline.Count, this.RemoteUserId, privateChatRequestId);

                foreach (var conv in conversationsToDecline)
                {
                    this.UnsafeRemoveIncomingConversation(conv.WrappedConversation.Id, IncomingChatStateChangeReason.DeclinedLocally);
                }

                // Flattened after the removals, which leave the calls inside their conversations,
                // so every call is still present.
                return conversationsToDecline.SelectMany(c => c.AllCalls).ToList();
            }
        }

        /// <summary>
        /// Returns one entry per conversation, in sort order; a conversation without an IM call
        /// contributes a null entry.
        /// </summary>
        public IEnumerable<IWrappedInstantMessagingCall> GetAllInstantMessagingCalls()
        {
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot get all instant messaging calls as this instance has been disposed.");
                return this.sortedConversations.Select(pair => pair.Value.WrappedInstantMessagingCall).ToList();
            }
        }

        /// <summary>
        /// Returns only IM calls that exist and have a flow, in sort order.
        /// </summary>
        public IEnumerable<IWrappedInstantMessagingCall> GetAllInstantMessagingCallsWithFlow()
        {
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot get all calls with a flow as this instance has been disposed.");
                return this.sortedConversations.Where(pair => pair.Value.WrappedInstantMessagingCall?.Flow != null).Select(pair => pair.Value.WrappedInstantMessagingCall).ToList();
            }
        }

        /// <summary>
        /// Excludes IM calls in the Incoming or Idle state. For a conversation with no IM call,
        /// both null-conditional tests compare null with a state and pass, so that conversation
        /// contributes a null entry.
        /// </summary>
        public IEnumerable<IWrappedInstantMessagingCall> GetAllNonIncomingInstantMessagingCalls()
        {
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot get all non-incoming calls as this instance has been disposed.");
                return (from pair in this.sortedConversations
                    where pair.Value.WrappedInstantMessagingCall?.State != WrappedCallState.Incoming && pair.Value.WrappedInstantMessagingCall?.State != WrappedCallState.Idle select pair.Value.WrappedInstantMessagingCall).ToList();
            }
        }

        /// <summary>
        /// Returns a snapshot copy of the audio index, taken without a disposal check.
        /// </summary>
        public IEnumerable<IWrappedCall> GetAllAudioCalls()
        {
            lock (this.stateLock)
            {
                return this.audioCallByCallId.Values.ToList();
            }
        }

        /// <summary>
        /// Picks the first conversation in sort order whose IM call has a flow and which holds no
        /// file transfer or relaying audio call. It detaches that conversation from all internal
        /// state and returns it with its calls still attached, or returns null if none qualifies.
        /// No ConversationRemoved event is raised.
        /// </summary>
        public IConversation RemoveConversationToEscalate()
        {
            this.disposalFlag.AssertNotDisposed("Cannot remove conversation to escalate as this instance has been disposed.");
            lock (this.stateLock)
            {
                var conversation =
                    this.sortedConversations.FirstOrDefault(
                        conv => conv.Value.WrappedInstantMessagingCall?.Flow != null && !conv.Value.AllCalls.Any(c => c is IWrappedFileTransferCall || c is IRelayingAudioCall))
                        .Value;
                    
                if (conversation == null)
                {
                    return null;
                }

                // Clears the composing, audio, pending and sort entries, but leaves the calls
                // inside the returned conversation object.
                this.UnsafeRemoveConversation(conversation);
                return conversation;
            }
        }

        /// <summary>
        /// Returns the first conversation in sort order that has an IM call with a flow, or a
        /// relaying audio call that is establishing or established; returns null if none matches.
        /// </summary>
        public IConversation GetMostRecentConversationForInstantMessaging()
        {
            this.disposalFlag.AssertNotDisposed("Cannot get most recent conversation for instant messaging as this instance has been disposed.");
            return this.GetMostRecentConversation(
                pair =>
                    (pair.Value.WrappedInstantMessagingCall?.Flow != null)
                    || pair.Value.AllCalls.OfType<IRelayingAudioCall>().Any(call => call.State == WrappedCallState.Establishing || call.State == WrappedCallState.Established));
        }

        /// <summary>
        /// Turns a received message into a Message and gives its conversation a new sorting key,
        /// which makes it the most recent. A message on an IM call that no conversation holds is
        /// logged as a warning and dropped.
        /// </summary>
        public void HandleMessageReceived(IWrappedInstantMessagingCall instantMessagingCall, IMessageContent messageContent)
        {
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");
            AssertionHelper.NotNull(messageContent, "messageContent");

            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot handle receiving of message as this instance has been disposed.");
                var conversationId = instantMessagingCall.Conversation.Id;

                // Matched by call reference, not by conversation ID.
                var callCollection = this.sortedConversations.FirstOrDefault(pair => pair.Value.WrappedInstantMessagingCall == instantMessagingCall);
                if (callCollection.Value == null)
                {
                    Logger.Warn(
                        "Could not find sorted call collection entry in conversation with remote user '{0}' for received message on call '{1}' in UCMA conversation '{2}'.",
                        this.RemoteUserId,
                        instantMessagingCall.CallId,
                        conversationId);
                    return;
                }

                var timestamp = this.timestampProvider.GetDateTimeOffset();
                // The message ID combines the timestamp with the next message ordering ID, a new
                // unique ID and the next sequence ID. The same timestamp serves as the message
                // time (in UTC) and in the sort key.
                var messageId = new InstantMessageId(timestamp, this.messageOrderingIdProvider.GetNextOrderingId(), this.uniqueIdProvider.GetNewUniqueId(), this.messageSequenceIdProvider.GetNextSequenceId());
                var message = new Message(messageId, this.RemoteUserId, messageContent, timestamp.UtcDateTime);
                var callCollectionKey = new TimestampUcmaConversationSortingKey(timestamp, this.numberOfCallsAdded++);
                Logger.Verbose(
                    "Setting call collection for UCMA conversation '{0}' as most recently used with new sorting key '{1}' in conversation with remote user '{2}' and queuing message received event for '{3}'.",
                    conversationId,
                    callCollectionKey,
                    this.RemoteUserId,
                    message);

                // SortedList cannot change a key in place. Removing the old key before adding the
                // new one keeps the conversation under a single key.
                this.sortedConversations.Remove(callCollection.Key);
                this.sortedConversations.Add(callCollectionKey, callCollection.Value);
                // Runs after re-keying, so the front entry, and with it the seed for derived
                // conversation IDs, reflects the new order.
                this.UnsafeSynchronizeRecentConversationId();

                // Queued under the lock rather than raised inline, like the other state-change
                // events.
                this.eventQueue.Enqueue(this, () => this.MessageReceived, new MessageReceivedEventArgs(this.RemoteUserId, message));
            }
        }

        /// <summary>
        /// Marks the instance disposed and returns every known call, pending or not. A second call
        /// throws InvalidOperationException. The collections are not cleared, and the event queue
        /// is disposed only after the lock is released.
        /// </summary>
        public IEnumerable<IWrappedCall> FlushCallsAndDispose()
        {
            IEnumerable<IWrappedCall> calls;
            lock (this.stateLock)
            {
                if (!this.disposalFlag.TrySet())
                {
                    throw new InvalidOperationException("Cannot dispose conversation as the state provider has already been disposed.");
                }

                // Pending conversations are the same instances held in sortedConversations, so
                // Distinct drops calls that would otherwise appear twice.
                calls =
                    this.sortedConversations.SelectMany(pair => pair.Value.AllCalls)
                        .Concat(this.incomingInstantMessagingConversationsById.SelectMany(pair => pair.Value.AllCalls))
                        .Distinct()
                        .ToList();
            }

            this.eventQueue.Dispose();
            return calls;
        }

        /// <summary>
        /// Records the remote composing flag for one IM call; the indexer adds call IDs it has not
        /// seen. ComposingStateChanged is queued only when the any-true aggregate flips. Example: A
        /// and B start false. A turning true queues true. B turning true queues nothing. A and then
        /// B turning false queues a single false, after B changes.
        /// </summary>
        public void HandleRemoteComposingStateChanged(IWrappedInstantMessagingCall instantMessagingCall, bool isComposing)
        {
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot handle remote composing state change as this instance has been disposed.");
                this.UnsafeModifyRemoteComposingState(
                    () => this.remoteComposingStateByCallId[instantMessagingCall.CallId] = isComposing,
                    instantMessagingCall.CallId);
            }
        }

        /// <summary>
        /// Removes a terminated call from the pending state first (reason CanceledRemotely) and
        /// then from its conversation. ConversationRemoved is raised after the lock only if that
        /// left the conversation with no calls.
        /// </summary>
        public void HandleCallTerminated(IWrappedCall call)
        {
            AssertionHelper.NotNull(call, "call");

            RemoveCallResult result;
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot handle call termination as this instance has been disposed.");

                // The pending map shares conversation instances with sortedConversations, so this
                // step can already take the call out of the conversation. The next step calls
                // TryRemoveCall again and still clears the composing and audio entries and checks
                // the call count.
                this.UnsafeRemoveIncomingCall(call, IncomingChatStateChangeReason.CanceledRemotely);
                result = this.UnsafeRemoveCallFromConversationIfExists(call);
            }

            if (result.IsConversationRemoved)
            {
                EventUtilities.SafeRaise(this, ref this.ConversationRemoved, new PrivateConversationRemovedEventArgs(result.Conversation));
            }
        }

        /// <summary>
        /// Drops an escalated conversation, matched by ID ignoring case. Unknown IDs are ignored,
        /// and no ConversationRemoved event is raised.
        /// </summary>
        public void HandleConversationEscalated(IWrappedConversation wrappedConversation)
        {
            AssertionHelper.NotNull(wrappedConversation, "wrappedConversation");
            lock (this.stateLock)
            {
                this.disposalFlag.AssertNotDisposed("Cannot handle conversation escalated as this instance has been disposed.");
                var conversationToRemove = this.UnsafeGetConversationKeyValuePair(wrappedConversation.Id).Value;
                if (conversationToRemove == null)
                {
                    return;
                }

                this.UnsafeRemoveConversation(conversationToRemove);
            }
        }

        /// <summary>
        /// Scans the list linearly, comparing UCMA conversation IDs ignoring case. Returns the
        /// default pair, whose Value is null, when none matches.
        /// </summary>
        private KeyValuePair<TimestampUcmaConversationSortingKey, IConversation> UnsafeGetConversationKeyValuePair(string conversationId)
        {
            return this.sortedConversations.FirstOrDefault(kvp => string.Equals(conversationId, kvp.Value.WrappedConversation.Id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Detaches a conversation from every internal collection: the composing and audio entries
        /// for each call, then its pending entry and chat request, then its sorting key. The calls
        /// are left inside the conversation object.
        /// </summary>
        private void UnsafeRemoveConversation(IConversation conversation)
        {
            AssertionHelper.NotNull(conversation, "conversation");
            foreach (var call in conversation.AllCalls)
            {
                this.UnsafeRemoveCallFromInternalCollectionsIfExists(call);
            }

            // Queues an Idle incoming state with reason CanceledRemotely if this was the last
            // pending conversation.
            this.UnsafeRemoveIncomingConversation(conversation.WrappedConversation.Id, IncomingChatStateChangeReason.CanceledRemotely);

            // Looked up by instance rather than by conversation ID.
            var key = this.sortedConversations.FirstOrDefault(pair => pair.Value == conversation).Key;
            if (key == null)
            {
                return;
            }

            this.sortedConversations.Remove(key);
        }

        /// <summary>
        /// Removes one call from its conversation and from the per-call maps, and deletes the
        /// conversation's sort entry once its call count reaches zero. Returns (null, false) with a
        /// warning when no conversation has the call's ID.
        /// </summary>
        private RemoveCallResult UnsafeRemoveCallFromConversationIfExists(IWrappedCall call)
        {
            AssertionHelper.NotNull(call, "call");
            var conversation = this.UnsafeGetConversationKeyValuePair(call.Conversation.Id);
            if (conversation.Value == null)
            {
                Logger.Warn("Could not remove call '{0}' from conversation with remote user '{1}' as the UCMA conversation call collection does not exist.", call.CallId, this.RemoteUserId);
                return new RemoveCallResult(null, false);
            }

            conversation.Value.TryRemoveCall(call);
            this.UnsafeRemoveCallFromInternalCollectionsIfExists(call);
            if (conversation.Value.CallCount == 0)
            {
                this.sortedConversations.Remove(conversation.Key);
                return new RemoveCallResult(conversation.Value, true);
            }

            return new RemoveCallResult(conversation.Value, false);
        }

        /// <summary>
        /// Clears the per-call entries. An IM call's composing flag is removed through
        /// UnsafeModifyRemoteComposingState, so removing the only composing call queues a
        /// not-composing event.
        /// </summary>
        private void UnsafeRemoveCallFromInternalCollectionsIfExists(IWrappedCall call)
        {
            AssertionHelper.NotNull(call, "call");
            if (call is IWrappedInstantMessagingCall)
            {
                this.UnsafeModifyRemoteComposingState(
                    () => this.remoteComposingStateByCallId.Remove(call.CallId),
                    call.CallId);
            }

            var audioCall = call as IRelayingAudioCall;
            if (audioCall != null)
            {
                this.audioCallByCallId.Remove(audioCall.Id);
            }
        }

        /// <summary>
        /// Clears the conversation's chat request in every case, then its pending entry if there is
        /// one. The Idle event is queued only when this removal emptied the pending set.
        /// </summary>
        private void UnsafeRemoveIncomingConversation(string conversationId, IncomingChatStateChangeReason changeReason)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            this.UnsafeRemoveIncomingChatRequestForConversation(conversationId);

            if (!this.incomingInstantMessagingConversationsById.ContainsKey(conversationId))
            {
                Logger.Verbose("Skipping removal of UCMA conversation '{0}' from incoming call collections in conversation with remote user '{1}' as the call was not previously incoming.", conversationId, this.RemoteUserId);
                return;
            }

            // The count is read before removal. More than one means other conversations remain
            // pending, so no state change is reported.
            var currentConversationCount = this.incomingInstantMessagingConversationsById.Count;
            this.incomingInstantMessagingConversationsById.Remove(conversationId);

            if (currentConversationCount > 1)
            {
                Logger.Verbose("Removing UCMA conversation '{0}' from incoming call collections in conversation with remote user '{1}'. There will now be '{2}' incoming conversations.", conversationId, this.RemoteUserId, currentConversationCount - 1);
                this.incomingInstantMessagingConversationsById.Remove(conversationId);
                return;
            }

            Logger.Verbose("Removing UCMA conversation '{0}' from incoming call collections in conversation with remote user '{1}' and queuing incoming state changed event as there are now no incoming conversations.", conversationId, this.RemoteUserId);
            // The Idle event carries no metadata and a null request ID.
            this.eventQueue.Enqueue(this, () => this.IncomingChatStateChanged, new IncomingChatStateChangedEventArgs(this.RemoteUserId, Enumerable.Empty<IIncomingChatMetadata>(), null, IncomingChatState.Idle, changeReason));
        }

        /// <summary>
        /// Removes one call from a pending conversation. The conversation's chat request is dropped
        /// at once, the conversation leaves the pending map once it has no calls, and Idle is
        /// queued once no pending conversations remain.
        /// </summary>
        private void UnsafeRemoveIncomingCall(IWrappedCall call, IncomingChatStateChangeReason changeReason)
        {
            AssertionHelper.NotNull(call, "call");

            // Only calls whose conversation is pending are handled, and this key lookup is
            // case-sensitive.
            if (!this.incomingInstantMessagingConversationsById.ContainsKey(call.Conversation.Id))
            {
                Logger.Verbose("Skipping removal of call '{0}' from incoming calls in conversation with remote user '{1}' as the call was not previously incoming.", call.CallId, this.RemoteUserId);
                return;
            }

            this.UnsafeRemoveIncomingChatRequestForConversation(call.Conversation.Id);

            var currentCallCount = this.incomingInstantMessagingConversationsById[call.Conversation.Id].CallCount;
            Logger.Verbose("Removing call '{0}' from incoming calls in conversation with remote user '{1}'. There will now be '{2}' incoming conversations.", call.CallId, this.RemoteUserId, currentCallCount - 1);

            // The pending value is the same instance held in sortedConversations, so this also
            // removes the call there.
            this.incomingInstantMessagingConversationsById[call.Conversation.Id].TryRemoveCall(call);

            if (this.incomingInstantMessagingConversationsById[call.Conversation.Id].CallCount == 0)
            {
                Logger.Verbose("Removing incoming conversation '{0}' with remote user '{1}', as there are no more calls on it.", call.Conversation.Id, this.RemoteUserId);
                this.incomingInstantMessagingConversationsById.Remove(call.Conversation.Id);
            }

            if (this.incomingInstantMessagingConversationsById.Count == 0)
            {
                Logger.Verbose("Queuing incoming state changed event and clearing incoming chat requests in conversation with remote user '{0}' as there are now no incoming conversations.", call.CallId, this.RemoteUserId);
                this.eventQueue.Enqueue(this, () => this.IncomingChatStateChanged, new IncomingChatStateChangedEventArgs(this.RemoteUserId, Enumerable.Empty<IIncomingChatMetadata>(), null, IncomingChatState.Idle, changeReason));
            }
        }

        /// <summary>
        /// Removes only the first request whose RequestId matches the conversation ID ignoring
        /// case; when nothing matches, nothing changes.
        /// </summary>
        private void UnsafeRemoveIncomingChatRequestForConversation(string conversationId)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

            var incomingChatRequest = this.incomingPrivateChatRequests.FirstOrDefault(r => r.RequestId.Equals(conversationId, StringComparison.OrdinalIgnoreCase));

            if (incomingChatRequest == null)
            {
                return;
            }

            Logger.Verbose("Removing incoming private chat request '{0}' for conversation '{1}' with remote user '{2}'.", incomingChatRequest, conversationId, this.RemoteUserId);
            this.incomingPrivateChatRequests.Remove(incomingChatRequest);
        }

        /// <summary>
        /// Takes stateLock itself and returns the Value of the first matching pair in sort order,
        /// or null when none matches.
        /// </summary>
        private IConversation GetMostRecentConversation(Func<KeyValuePair<TimestampUcmaConversationSortingKey, IConversation>, bool> predicate)
        {
            AssertionHelper.NotNull(predicate, "predicate");
            lock (this.stateLock)
            {
                var conversation = this.sortedConversations.FirstOrDefault(predicate);
                return conversation.Value;
            }
        }

        /// <summary>
        /// Requests that compare at or before the given one, in arrival order. The query is lazy
        /// and reads live state, so callers must materialise it under the lock before changing
        /// anything. Requests with no pending conversation are skipped.
        /// </summary>
        private IEnumerable<IConversation> UnsafeGetAllIncomingConversationsBefore(PrivateChatRequestId privateChatRequestId)
        {
            AssertionHelper.NotNull(privateChatRequestId, "privateChatRequestId");
            return this.incomingPrivateChatRequests.Where(ri => ri.CompareTo(privateChatRequestId) <= 0).Select(
                r =>
                    {
                        this.incomingInstantMessagingConversationsById.TryGetValue(r.RequestId, out IConversation conversation);
                        return conversation;
                    }).Where(c => c != null);
        }

        /// <summary>
        /// Wraps a change to remoteComposingStateByCallId and compares the aggregate before and
        /// after it, so only a flip of the any-true state queues ComposingStateChanged. The remote
        /// user ID is passed for both user arguments of the event.
        /// </summary>
        private void UnsafeModifyRemoteComposingState(Action modifyAction, string callId)
        {
            AssertionHelper.NotNull(modifyAction, "modifyAction");
            AssertionHelper.NotNull(callId, "callId");

            var initialComposingState = this.UnsafeGetAggregateRemoteComposingState();
            modifyAction();
            var aggregateComposingState = this.UnsafeGetAggregateRemoteComposingState();

            if (initialComposingState != aggregateComposingState)
            {
                Logger.Verbose(
                    "Queuing remote composing state changed event as the composing state in conversation with remote user '{0}' as the aggregate composing state has changed from '{1}' to '{2}' due to call '{3}'.",
                    this.RemoteUserId,
                    initialComposingState ? "composing" : "not composing",
                    aggregateComposingState ? "composing" : "not composing",
                    callId);
                this.eventQueue.Enqueue(this, () => this.ComposingStateChanged, new ComposingStateChangedEventArgs(this.RemoteUserId, this.RemoteUserId, aggregateComposingState));
            }
            else
            {
                Logger.Verbose(
                    "Ignoring change of remote composing state in call '{0}' in conversation with remote user '{1}' as the aggregate composing state has not changed from '{2}'.",
                    callId,
                    this.RemoteUserId,
                    aggregateComposingState ? "composing" : "not composing");
            }
        }

        /// <summary>
        /// Returns true when any call has a true flag, and false for an empty map.
        /// </summary>
        private bool UnsafeGetAggregateRemoteComposingState()
        {
            return this.remoteComposingStateByCallId.Values.Any(c => c);
        }

        /// <summary>
        /// Every add builds a fresh key, so a call that joins an existing conversation also moves
        /// that conversation to the new timestamp position. Returns the conversation and whether it
        /// was created here.
        /// </summary>
        private AddCallResult UnsafeAddCallToInternalCollections(IWrappedCall call)
        {
            AssertionHelper.NotNull(call, "call");

            var conversationIsNew = false;
            IConversation conversation;
            var conversationId = call.Conversation.Id;
            var conversationKvp = this.UnsafeGetConversationKeyValuePair(conversationId);
            var newSortingKey = new TimestampUcmaConversationSortingKey(this.timestampProvider.GetDateTimeOffset(), this.numberOfCallsAdded++);

            if (conversationKvp.Value != null)
            {
                conversation = conversationKvp.Value;
                Logger.Verbose(
                    "Adding call '{0}' to internal collections for conversation '{1}' by adding call to existing call collection for UCMA conversation ID '{2}'. The conversation will be re-ordered with new sorting key '{3}'.",
                    call.CallId,
                    this.RemoteUserId,
                    conversationId,
                    newSortingKey);
                conversationKvp.Value.AddCall(call);

                // Remove followed by Add re-keys the existing conversation, because a SortedList
                // key cannot be updated in place.
                this.sortedConversations.Remove(conversationKvp.Key);
                this.sortedConversations.Add(newSortingKey, conversationKvp.Value);
            }
            else
            {
                Logger.Verbose(
                    "Adding call '{0}' to internal collections for conversation '{1}' by adding call to new call collection for UCMA conversation ID '{2}' against sorting key '{3}'.",
                    call.CallId,
                    this.RemoteUserId,
                    conversationId,
                    newSortingKey);
                conversationIsNew = true;
                // A new conversation wraps the call's own UCMA conversation.
                conversation = new Conversation(call.Conversation);
                conversation.AddCall(call);
                this.sortedConversations.Add(newSortingKey, conversation);
            }

            var instantMessagingCall = call as IWrappedInstantMessagingCall;
            if (instantMessagingCall != null)
            {
                // Starts at false and is set directly, not through
                // UnsafeModifyRemoteComposingState: a false flag for a new call ID cannot switch
                // the any-true aggregate on.
                this.remoteComposingStateByCallId[instantMessagingCall.CallId] = false;
            }

            var audioCall = call as IRelayingAudioCall;
            if (audioCall != null)
            {
                // Dictionary.Add throws if an audio call with the same Id is already indexed.
                this.audioCallByCallId.Add(audioCall.Id, audioCall);
            }

            return new AddCallResult(conversation, conversationIsNew);
        }

        /// <summary>
        /// Copies the front conversation's ID into mostRecentConversationId. With no conversations
        /// the previous value is kept, so new IDs can still be derived after every conversation has
        /// gone.
        /// </summary>
        private void UnsafeSynchronizeRecentConversationId()
        {
            var recentConversationId = this.sortedConversations.FirstOrDefault().Value?.WrappedConversation.Id;
            if (recentConversationId == null)
            {
                Logger.Verbose("Abandoning updating most recent UCMA conversation ID for conversation '{0}' as no conversations exist. The most recent conversation ID will remain as '{1}'.", this.RemoteUserId, this.mostRecentConversationId ?? "<none>");
                return;
            }

            Logger.Verbose("Updating most recent UCMA conversation ID for conversation '{0}' from '{1}' to '{2}'. There are '{3}' current conversations.", this.RemoteUserId, this.mostRecentConversationId ?? "<none>", recentConversationId, this.sortedConversations.Count);
            this.mostRecentConversationId = recentConversationId;
        }
    }
}
