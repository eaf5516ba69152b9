/*
 * Keeps one private conversation aggregate per remote user in a case-insensitive concurrent
 * dictionary and routes each private chat, file and call operation to the aggregate stored for
 * that user. Aggregates enter the dictionary in two ways: a caller opens a chat, or the local
 * endpoint delivers an incoming instant messaging, file transfer or audio call for a user who has
 * no entry yet. They leave through CloseChat or CloseAllChats, which unhook this manager from
 * their events and dispose them; Dispose unhooks and disposes them without removing the entries.
 * While an aggregate is hooked, its message, chat state, composing, escalation and call events are
 * raised again from this manager, so subscribers listen in one place. Incoming-call handlers are
 * attached to the local endpoint whenever it reports it is established, and removed during
 * disposal. Each public operation other than Dispose checks the disposal flag and stops once
 * Dispose has begun; CloseChat logs that failure and the rest throw it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    /// <summary>
    /// Holds no lock of its own: the concurrent dictionary is the only shared structure, and
    /// operations that depend on a lookup followed by an add or remove rely on that dictionary's
    /// atomic TryAdd and TryRemove rather than on a surrounding critical section.
    /// </summary>
    internal sealed class PrivateConversationAggregateManager : IPrivateConversationAggregateManager
    {
        /// <summary>
        /// Set once by Dispose through TrySet. A second or concurrent Dispose sees TrySet fail and
        /// returns at once, and the other public methods call AssertNotDisposed on it with a
        /// message that names the operation being refused.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(PrivateConversationAggregateManager));

        /// <summary>
        /// Builds a new aggregate from three inputs: the remote user ID, the resolved local
        /// endpoint and a freshly created file transfer cache. Used by OpenChat and by all three
        /// incoming-call handlers, which follow the same create-then-AddImConversation pattern.
        /// </summary>
        private readonly IPrivateInstantMessagingConversationFactory privateInstantMessagingConversationFactory;

        /// <summary>
        /// Turns MessageContent into the plain text that SendMessageAsync checks for blankness and
        /// measures against the private chat length limit; the limit applies to this text, not to
        /// the content object.
        /// </summary>
        private readonly IMessageFormatter<MessageContent, string> outboundTextMessageFormatter;

        /// <summary>
        /// Supplies the MaxMessageLengthDescriptor for ChatType.Private. SendMessageAsync asks for
        /// it on every send rather than keeping a copy, so a changed limit takes effect on the next
        /// message.
        /// </summary>
        private readonly IMessageLengthLimitManager messageLengthLimitManager;

        /// <summary>
        /// One aggregate per remote user. Writes come from OpenChat and the incoming-call handlers
        /// through AddImConversation; removals come from CloseChat and CloseAllChats. Lookups
        /// elsewhere use the user ID as given, and the comparer set in the constructor ignores
        /// case, so "UserA" and "usera" reach the same entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, IPrivateConversationAggregate> conversationAggregatesByChatId;

        /// <summary>
        /// Its Dependency property is the local endpoint handed to the factory for every new
        /// aggregate. Its EndpointEstablished event drives registration of the incoming-call
        /// handlers, and Dispose treats a null Dependency as having no endpoint handlers and no
        /// provider to clean up.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;

        /// <summary>
        /// Creates one file transfer cache per new aggregate, tells
        /// RegisterLocalEndpointEventHandlers and UnregisterLocalEndpointEventHandlers whether to
        /// include the file transfer handler, asserts support before uploads and downloads, and is
        /// disposed by Dispose on the path where an endpoint exists.
        /// </summary>
        private readonly IFileTransferCacheProvider fileTransferCacheProvider;

        /// <summary>
        /// Wraps each incoming file transfer call together with the normalized remote user ID
        /// before the aggregate receives it.
        /// </summary>
        private readonly IManagedFileTransferCallFactory managedFileTransferCallFactory;

        /// <summary>
        /// Issues call IDs for CreateCallId and for each incoming audio call, and validates the
        /// call ID passed to every call operation before anything else is checked.
        /// </summary>
        private readonly ICallIdProvider callIdProvider;

        /// <summary>
        /// A flags value; only the PrivateAudio flag is read, and it decides whether OnAudioCall is
        /// registered on and unregistered from the local endpoint.
        /// </summary>
        private readonly SupportedModalities supportedModalities;

        /// <summary>
        /// When true, OnInstantMessagingCall declines new IM calls with BusyHere and closes calls
        /// that slipped in during a change. After construction only
        /// SetDeclineIncomingInstantMessagingCalls writes it.
        /// </summary>
        private bool isDecliningIncomingInstantMessagingCalls;

        /// <summary>
        /// Checks six of the collaborators for null, stores all of them, creates the dictionary and
        /// subscribes to EndpointEstablished as the last step. The subscription is what later
        /// attaches the incoming-call handlers; construction itself registers nothing on the
        /// endpoint.
        /// </summary>
        public PrivateConversationAggregateManager(
            IPrivateInstantMessagingConversationFactory privateInstantMessagingConversationFactory,
            IMessageFormatter<MessageContent, string> outboundTextMessageFormatter,
            IMessageLengthLimitManager messageLengthLimitManager,
            IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
            IFileTransferCacheProvider fileTransferCacheProvider,
            IManagedFileTransferCallFactory managedFileTransferCallFactory,
            ICallIdProvider callIdProvider,
            SupportedModalities supportedModalities)
        {
            AssertionHelper.NotNull(
                privateInstantMessagingConversationFactory,
                nameof(privateInstantMessagingConversationFactory));

            AssertionHelper.NotNull(messageLengthLimitManager, nameof(messageLengthLimitManager));

            AssertionHelper.NotNull(localEndpointResolver, nameof(localEndpointResolver));

            AssertionHelper.NotNull(fileTransferCacheProvider, nameof(fileTransferCacheProvider));

            AssertionHelper.NotNull(managedFileTransferCallFactory, nameof(managedFileTransferCallFactory));

            AssertionHelper.NotNull(callIdProvider, nameof(callIdProvider));

            this.privateInstantMessagingConversationFactory = privateInstantMessagingConversationFactory;

            this.outboundTextMessageFormatter = outboundTextMessageFormatter;

            this.messageLengthLimitManager = messageLengthLimitManager;

            this.localEndpointResolver = localEndpointResolver;

            this.fileTransferCacheProvider = fileTransferCacheProvider;

            this.managedFileTransferCallFactory = managedFileTransferCallFactory;

            // The OrdinalIgnoreCase comparer makes every lookup, add and remove in this class
            // case-insensitive, which is why user IDs differing only in letter case share one
            // conversation.
            conversationAggregatesByChatId = new ConcurrentDictionary<string, IPrivateConversationAggregate>(
                StringComparer.OrdinalIgnoreCase);

            this.callIdProvider = callIdProvider;

            this.supportedModalities = supportedModalities;

            // Incoming instant messaging calls are taken into conversations until
            // SetDeclineIncomingInstantMessagingCalls(true) is called.
            isDecliningIncomingInstantMessagingCalls = false;

            // Until this event fires, none of the three incoming-call handlers is registered on
            // the endpoint; OnLocalEndpointEstablished does the registration.
            this.localEndpointResolver.EndpointEstablished += OnLocalEndpointEstablished;
        }

        /// <summary>
        /// Forwarded from each hooked aggregate's MessageReceived by OnMessageReceived.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs>? MessageReceived;

        /// <summary>
        /// Forwarded from each hooked aggregate's IncomingChatStateChanged by
        /// OnIncomingChatStateChanged.
        /// </summary>
        public event EventHandler<IncomingChatStateChangedEventArgs>? IncomingChatStateChanged;

        /// <summary>
        /// Forwarded from each hooked aggregate's RemoteComposingStateChanged, under this name, by
        /// OnRemoteComposingStateChanged.
        /// </summary>
        public event EventHandler<ComposingStateChangedEventArgs>? ComposingStateChanged;

        /// <summary>
        /// Forwarded from each hooked aggregate's MultipartyChatEscalationRequested by
        /// OnMultipartyChatEscalationRequested.
        /// </summary>
        public event EventHandler<MultipartyChatEscalationRequestedEventArgs>? MultipartyChatEscalationRequested;

        /// <summary>
        /// Not forwarded from an aggregate: OnAudioCall raises it itself, after the incoming audio
        /// call has been added to its conversation, carrying the call ID this manager generated.
        /// </summary>
        public event EventHandler<IncomingCallReceivedEventArgs>? IncomingCallReceived;

        /// <summary>
        /// Forwarded from each hooked aggregate's CallEnded by OnCallEnded.
        /// </summary>
        public event EventHandler<CallEndedEventArgs>? CallEnded;

        /// <summary>
        /// Forwarded from each hooked aggregate's CallAnswerReceived by OnCallAnswerReceived.
        /// </summary>
        public event EventHandler<CallAnswerReceivedEventArgs>? CallAnswerReceived;

        /// <summary>
        /// Forwarded from each hooked aggregate's CallOfferReceived by OnCallOfferReceived.
        /// </summary>
        public event EventHandler<CallOfferReceivedEventArgs>? CallOfferReceived;

        /// <summary>
        /// Steps run in a fixed order: each stored conversation is unhooked and disposed,
        /// EndpointEstablished is unsubscribed so no later endpoint event re-registers handlers,
        /// and only when an endpoint exists are the file transfer cache provider disposed and the
        /// endpoint handlers removed. The dictionary entries are not removed here.
        /// </summary>
        public void Dispose()
        {
            if (!disposalFlag.TrySet())
            {
                // We are already disposed or are currently being disposed by a concurrent method call. If there is
                // concern over thread safety then require callers to explicitly dispose of instances from a single
                // thread after ensuring no operations are in progress.
                return;
            }

            // Clean up all existing conversations removing event handlers.
            foreach (IPrivateConversationAggregate conversation in conversationAggregatesByChatId.Values.ToList())
            {
                // Iterates a ToList snapshot of the values, so the loop does not run over the live
                // dictionary while conversations are being disposed.
                CleanUpConversationAggregate(conversation);
            }

            // Make sure that no more calls are processed.
            localEndpointResolver.EndpointEstablished -= OnLocalEndpointEstablished;

            // A null Dependency ends disposal here, so the provider is disposed and the endpoint
            // handlers are removed only on the path where an endpoint has been resolved.
            if (localEndpointResolver.Dependency == null)
            {
                return;
            }

            fileTransferCacheProvider.Dispose();

            // Unregister alongside disposing the conversations to prevent the possibility of the race condition
            // described in CS-TOPS-2541.
            UnregisterLocalEndpointEventHandlers(localEndpointResolver.Dependency);
        }

        /// <summary>
        /// Only PrivateChatRequestId requests are accepted; any other IRequestId implementation
        /// raises ArgumentException before the dictionary is touched. A missing conversation is not
        /// an error: the method logs and returns a completed task, so accepting a request whose
        /// conversation has been closed does nothing.
        /// </summary>
        public Task AcceptChatRequestAsync(IRequestId requestId)
        {
            AssertionHelper.NotNull(requestId, nameof(requestId));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(AcceptChatRequestAsync)}' as this instance has been disposed.");

            if (!(requestId is PrivateChatRequestId privateChatRequestId))
            {
                throw new ArgumentException(
                    $"Cannot accept chat with request of unknown type '{requestId}'.");
            }

            // Normalize the chat ID in case it includes a full SIP URI so the dictionary lookup is performed on the
            // remote user ID.
            string remoteUserId =
                ChatIdHelper.NormalizeAndValidate(privateChatRequestId.ChatId, ChatType.Private);

            // Perform a lookup to avoid throwing a KeyNotFoundException.
            if (!conversationAggregatesByChatId.TryGetValue(remoteUserId, out IPrivateConversationAggregate?
                    privateConversationAggregate))
            {
                Logger.Verbose(
                    "Ignoring request to accept conversation with request '{0}' as no conversation exists.",
                    requestId);

                return Task.CompletedTask;
            }

            // Returns the aggregate's own task, so a failure while accepting surfaces to whoever
            // awaits this method rather than being logged here.
            return privateConversationAggregate!.AcceptChatRequestAsync(privateChatRequestId);
        }

        /// <summary>
        /// Same type check and chat ID normalization as AcceptChatRequestAsync, but the aggregate's
        /// DeclineChatRequest runs synchronously. When it succeeds the returned task is already
        /// completed; when it throws, the exception leaves this method directly rather than through
        /// a task.
        /// </summary>
        public Task DeclineChatRequestAsync(IRequestId requestId)
        {
            AssertionHelper.NotNull(requestId, nameof(requestId));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(DeclineChatRequestAsync)}' as this instance has been disposed.");

            if (!(requestId is PrivateChatRequestId privateChatRequestId))
            {
                throw new ArgumentException(
                    $"Cannot decline chat request of unknown type '{requestId}'.");
            }

            // Normalize the chat ID in case it includes a full SIP URI so the dictionary lookup is performed on the
            // remote user ID.
            string remoteUserId =
                ChatIdHelper.NormalizeAndValidate(privateChatRequestId.ChatId, ChatType.Private);

            // Perform a lookup to avoid throwing a KeyNotFoundException.
            if (conversationAggregatesByChatId.TryGetValue(remoteUserId, out IPrivateConversationAggregate?
                    privateConversationAggregate))
            {
                privateConversationAggregate!.DeclineChatRequest(privateChatRequestId);
            }
            else
            {
                Logger.Verbose(
                    "Ignoring request to decline conversation with request '{0}' as no conversation exists.",
                    requestId);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Uses the remote user ID as given, without the normalization applied to chat requests;
        /// only the dictionary's case-insensitive comparer smooths over differences. A missing
        /// conversation is logged and ignored rather than thrown.
        /// </summary>
        public void NotifyComposing(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(NotifyComposing)}' as this instance has been disposed.");

            // Perform a lookup to avoid throwing a KeyNotFoundException.
            if (conversationAggregatesByChatId.TryGetValue(remoteUserId, out IPrivateConversationAggregate?
                    privateConversationAggregateResult))
            {
                privateConversationAggregateResult!.NotifyComposing();
            }
            else
            {
                Logger.Verbose(
                    "Ignoring request to notify composing for remote user '{0}' as no conversation exists.",
                    remoteUserId);
            }
        }

        /// <summary>
        /// Same lookup and ignore-if-missing behaviour as NotifyComposing, ending with the
        /// aggregate's NotifyNotComposing.
        /// </summary>
        public void NotifyNotComposing(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(NotifyNotComposing)}' as this instance has been disposed.");

            // Perform a lookup to avoid throwing a KeyNotFoundException.
            if (conversationAggregatesByChatId.TryGetValue(remoteUserId, out IPrivateConversationAggregate?
                    privateConversationAggregateResult))
            {
                privateConversationAggregateResult!.NotifyNotComposing();
            }
            else
            {
                Logger.Verbose(
                    "Ignoring request to notify not composing for remote user '{0}' as no conversation exists.",
                    remoteUserId);
            }
        }
        
        /// <summary>
        /// Opening twice for one user only logs the second time. The ContainsKey check and the
        /// later add are separate steps: if an incoming call stores a conversation for the same
        /// user between them, AddImConversation disposes the aggregate built here and the stored
        /// one stays.
        /// </summary>
        public void OpenChat(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(OpenChat)}' as this instance has been disposed.");

            if (conversationAggregatesByChatId.ContainsKey(remoteUserId))
            {
                Logger.Verbose(
                    "Ignoring request to open conversation with remote user '{0}' as the conversation already " +
                    "exists.",
                    remoteUserId);

                return;
            }

            // We create the file transfer manager as soon as the private conversation is opened rather than waiting
            // until we need to actually transfer a file as it simplifies our cleanup and state requirements.
            IFileTransferCache fileTransferCache = fileTransferCacheProvider.CreateFileTransferCache();

            Logger.Verbose(
                "Adding new private conversation with remote user '{0}' as part of opening a chat as no " +
                "conversation currently exists. The file transfer manager has been created as '{1}'.",
                remoteUserId,
                fileTransferCache);

            // The null-forgiving operator on Dependency means opening a chat relies on the local
            // endpoint having been resolved before this call.
            IPrivateConversationAggregate privateConversationAggregate =
                privateInstantMessagingConversationFactory.CreateInstantMessagingConversation(
                    remoteUserId, localEndpointResolver.Dependency!, fileTransferCache);

            // The returned aggregate is not needed here; handlers are attached inside
            // AddImConversation for whichever aggregate ends up stored.
            AddImConversation(privateConversationAggregate);
        }

        /// <summary>
        /// Declared async void, so no caller can await it or observe its exceptions; the outer try
        /// logs every failure, the null and disposal assertions included, instead of letting it
        /// escape the method. The entry is removed before any call is closed, so other operations
        /// stop finding this conversation as soon as closing starts.
        /// </summary>
        public async void CloseChat(string remoteUserId)
        {
            try
            {
                AssertionHelper.NotNull(remoteUserId, nameof(remoteUserId));

                disposalFlag.AssertNotDisposed(
                    $"Cannot perform operation '{nameof(CloseChat)}' as this instance has been disposed.");

                // Perform a remove operation to avoid throwing a KeyNotFoundException.
                if (!conversationAggregatesByChatId.TryRemove(
                        remoteUserId, out IPrivateConversationAggregate privateInstantMessagingConversation))
                {
                    Logger.Verbose(
                        "Ignoring request to close conversation with remote user '{0}' as no conversation exists.",
                        remoteUserId);

                    return;
                }

                // The finally unhooks and disposes the aggregate even when closing the IM calls or
                // ending the audio calls throws; that exception then reaches the outer catch and
                // is logged.
                try
                {
                    privateInstantMessagingConversation.CloseAllInstantMessagingCalls();

                    // IM calls are closed synchronously first, then audio calls are awaited; the
                    // caller of CloseChat may already have returned by the time this await
                    // completes.
                    await privateInstantMessagingConversation.EndAllAudioCallsAsync();
                }
                finally
                {
                    CleanUpConversationAggregate(privateInstantMessagingConversation);
                }
            }
            catch (Exception e)
            {
                Logger.Error(
                    "Failed to close conversation with remote user '{0}'. See the exception for details.",
                    e,
                    remoteUserId);
            }
        }

        /// <summary>
        /// Setting the value it already holds only logs. Calls already in conversations are not
        /// closed by this method. OnInstantMessagingCall reads the flag both before and after
        /// adding a call, so switching it on while a call is being handled can still get that call
        /// closed by the second check.
        /// </summary>
        public void SetDeclineIncomingInstantMessagingCalls(bool declineIncomingInstantMessagingCalls)
        {
            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(SetDeclineIncomingInstantMessagingCalls)}' as this instance " +
                $"has been disposed.");

            // Holds "enable" or "disable" and is used only to word the two log messages.
            string operationVerbAdverb = declineIncomingInstantMessagingCalls ? "enable" : "disable";

            if (isDecliningIncomingInstantMessagingCalls == declineIncomingInstantMessagingCalls)
            {
                Logger.Verbose(
                    $"Ignoring request to '{operationVerbAdverb}' declining incoming instant messaging calls as " +
                    $"this does not represent a change.");

                return;
            }

            Logger.Verbose(
                $"Handling request to '{operationVerbAdverb}' declining incoming instant messaging calls by " +
                $"updating internal state.");

            isDecliningIncomingInstantMessagingCalls = declineIncomingInstantMessagingCalls;
        }

        /// <summary>
        /// Closes IM calls in every stored conversation while leaving each conversation in the
        /// dictionary with its handlers attached. includeIncomingCalls picks, for all aggregates
        /// alike, between CloseAllInstantMessagingCalls and
        /// CloseAllNonIncomingInstantMessagingCalls. Conversations added after the snapshot below
        /// are not visited.
        /// </summary>
        public void CloseAllExistingCalls(bool includeIncomingCalls)
        {
            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(CloseAllExistingCalls)}' as this instance has been disposed.");

            // Make a copy of the conversations to activity rather than use the underlying dictionary directly. This
            // prevents concurrent modifications to the conversations dictionary during iteration.
            List<IPrivateConversationAggregate> conversationAggregatesSnapshot =
                conversationAggregatesByChatId.Values.ToList();

            if (includeIncomingCalls)
            {
                Logger.Verbose(
                    "Closing all instant messaging calls in a total of '{0}' active conversations.",
                    conversationAggregatesSnapshot.Count);

                // Close all calls in each existing conversation by calling to our abstraction directly. Note that we
                // don't explicitly clean up conversations because the caller of CloseAllCalls will make that decision
                // depending on context (e.g. Whether we are ending calls, ending chats, or disconnecting).
                foreach (IPrivateConversationAggregate privateConversationAggregate in conversationAggregatesSnapshot)
                {
                    Logger.Verbose(
                        "Closing all instant messaging calls in private conversation with remote user '{0}'.",
                        privateConversationAggregate.RemoteUserId);

                    privateConversationAggregate.CloseAllInstantMessagingCalls();
                }
            }
            else
            {
                Logger.Verbose(
                    "Closing all non-incoming instant messaging calls in a total of '{0}' active conversations.",
                    conversationAggregatesSnapshot.Count);

                // The logic is identical to above but we ignore incoming calls.
                foreach (IPrivateConversationAggregate privateConversationAggregate in conversationAggregatesSnapshot)
                {
                    Logger.Verbose(
                        "Closing all non-incoming instant messaging calls in private conversation with remote " +
                        "user '{0}'.",
                        privateConversationAggregate.RemoteUserId);

                    privateConversationAggregate.CloseAllNonIncomingInstantMessagingCalls();
                }
            }
        }

        /// <summary>
        /// Unlike CloseChat, no calls are closed or audio calls ended explicitly here; each
        /// aggregate is unhooked and disposed through CleanUpConversationAggregate.
        /// </summary>
        public void CloseAllChats()
        {
            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(CloseAllChats)}' as this instance has been disposed.");

            // Make a copy of the conversations to activity rather than use the underlying dictionary directly. This
            // prevents concurrent modifications to the conversations dictionary during iteration.
            List<IPrivateConversationAggregate> conversationAggregatesSnapshot =
                conversationAggregatesByChatId.Values.ToList();

            // Clearing before cleanup means that lookups running while conversations are being
            // disposed find no entry and take their not-found path instead of reaching an
            // aggregate that is mid-disposal.
            conversationAggregatesByChatId.Clear();

            Logger.Verbose(
                "Closing all instant messaging conversations by cleaning up a total of '{0}' active " +
                "conversations.",
                conversationAggregatesSnapshot.Count);

            foreach (IPrivateConversationAggregate privateConversationAggregate
                     in conversationAggregatesSnapshot)
            {
                CleanUpConversationAggregate(privateConversationAggregate);
            }
        }

        /// <summary>
        /// Unlike the composing notifications, a missing conversation throws
        /// InvalidOperationException here: the chat must first have been opened, or created by an
        /// incoming call.
        /// </summary>
        public void NotifyRead(string remoteUserId)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(NotifyRead)}' as this instance has been disposed.");

            if (!conversationAggregatesByChatId.TryGetValue(
                    remoteUserId, out IPrivateConversationAggregate privateConversationAggregate))
            {
                throw new InvalidOperationException(
                    $"Cannot notify history as read for remote user ID '{remoteUserId}' as the private chat has " +
                    $"not been explicitly opened.");
            }

            privateConversationAggregate.NotifyRead();
        }

        /// <summary>
        /// Returns whatever the aggregate's TakeConversationToEscalate hands over; the aggregate
        /// itself stays in the dictionary with its handlers attached, and the chat ID is used as
        /// given.
        /// </summary>
        public IConversation TakeConversationToEscalate(string privateChatId)
        {
            AssertionHelper.NotNullOrEmpty(privateChatId, nameof(privateChatId));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(TakeConversationToEscalate)}' as this instance has been disposed.");

            if (!conversationAggregatesByChatId.TryGetValue(
                    privateChatId, out IPrivateConversationAggregate privateConversationAggregate))
            {
                throw new InvalidOperationException(
                    $"Cannot escalate locally conversation with user ID '{privateChatId}' as the private chat has " +
                    $"not been explicitly opened.");
            }

            return privateConversationAggregate.TakeConversationToEscalate();
        }

        /// <summary>
        /// messageCount is checked against the range 0 to int.MaxValue before the disposal check,
        /// so bad arguments are reported even after disposal. A missing conversation throws rather
        /// than yielding an empty history.
        /// </summary>
        public Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(string remoteUserId, int messageCount)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, nameof(remoteUserId));

            AssertionHelper.InRange(0, int.MaxValue, messageCount, nameof(messageCount));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(GetRecentConversationHistoryAsync)}' as this instance has " +
                $"been disposed.");

            if (!conversationAggregatesByChatId.TryGetValue(
                    remoteUserId, out IPrivateConversationAggregate privateConversationAggregate))
            {
                throw new InvalidOperationException(
                    $"Cannot get recent conversation history for remote user ID '{remoteUserId}' as the private " +
                    $"chat has not been explicitly opened.");
            }

            return privateConversationAggregate.GetRecentConversationHistoryAsync(messageCount);
        }

        /// <summary>
        /// Checks run in a fixed order: arguments, disposal, message type, blank text, length
        /// limit, disposal again, then conversation lookup. Only MessageContent can be sent; any
        /// other IMessageContent implementation raises NotSupportedException before formatting.
        /// </summary>
        public Task<IMessage> SendMessageAsync(string remoteUserId, IMessageContent message)
        {
            AssertionHelper.NotNull(remoteUserId, nameof(remoteUserId));

            AssertionHelper.NotNull(message, nameof(message));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(SendMessageAsync)}' as this instance has been disposed.");

            if (!(message is MessageContent messageContent))
            {
                throw new NotSupportedException(
                    $"Cannot send message of type '{message}', as the message is of an unsupported type.");
            }

            // Format the message into its text representation.
            Logger.Verbose(
                "Formatting outbound message '{0}' as first stage of sending message to remote user '{1}'.",
                messageContent,
                remoteUserId);

            // The length limit is applied to this formatted text, so content whose formatting adds
            // characters can exceed the limit even if its visible text would not.
            string unformattedMessage = outboundTextMessageFormatter.Format(messageContent);

            // Null, empty or whitespace-only output, for instance text of three spaces, is
            // rejected with ArgumentException before the length limit is fetched.
            if (string.IsNullOrWhiteSpace(unformattedMessage))
            {
                throw new ArgumentException(
                    "Cannot send message as the message contains no content.");
            }

            MaxMessageLengthDescriptor maxMessageLengthDescriptor =
                messageLengthLimitManager.GetMaxMessageLength(ChatType.Private);

            // Only strictly longer text fails: with MaxUnformattedLength 500, a 500-character text
            // passes and a 501-character one raises MessageSendException with MessageTooLong.
            if (unformattedMessage.Length > maxMessageLengthDescriptor.MaxUnformattedLength)
            {
                throw new MessageSendException(
                    $"Cannot send message as its length '{unformattedMessage.Length}' exceeds the maximum " +
                    $"length enforced by the chat system of '{maxMessageLengthDescriptor}'.",
                    MessageSendFailureReason.MessageTooLong);
            }

            Logger.Verbose(
                "Allowing sending of message of length '{0}' as it does not exceed underlying maximum length " +
                "of '{1}'.",
                unformattedMessage.Length,
                maxMessageLengthDescriptor);

            // Checked again because formatting and the limit lookup come between the two checks; a
            // Dispose that began during them stops the send before the conversation is used.
            disposalFlag.AssertNotDisposed(
                $"Cannot send message as this instance has been disposed.");

            // remoteUserId is used as given, and an unopened chat is an error here rather than
            // being opened implicitly.
            if (!conversationAggregatesByChatId.TryGetValue(
                    remoteUserId, out IPrivateConversationAggregate privateConversationAggregate))
            {
                throw new InvalidOperationException(
                    $"Cannot send message to '{remoteUserId}' as the conversation must first be opened.");
            }

            return privateConversationAggregate.SendMessageAsync(messageContent);
        }

        /// <summary>
        /// File transfer support is asserted before the conversation lookup, so a setup without
        /// file transfer fails the same way whether or not the chat has been opened.
        /// </summary>
        public Task<FileTransferResponse> UploadFileAsync(string remoteUserId, string fileName, Stream content)
        {
            AssertionHelper.NotNull(fileName, nameof(fileName));

            AssertionHelper.NotNull(remoteUserId, nameof(remoteUserId));

            AssertionHelper.NotNull(content, nameof(content));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(UploadFileAsync)}' as this instance has been disposed.");

            fileTransferCacheProvider.AssertFileTransferSupported();

            if (!conversationAggregatesByChatId.TryGetValue(
                    remoteUserId, out IPrivateConversationAggregate privateConversationAggregate))
            {
                throw new InvalidOperationException(
                    $"Cannot upload file for remote user ID '{remoteUserId}' as the private chat has not been " +
                    $"explicitly opened.");
            }

            return privateConversationAggregate.UploadFileAsync(fileName, content);
        }

        /// <summary>
        /// The conversation lookup comes before the identifier type check, so an unopened chat is
        /// reported ahead of a wrong identifier type. Only PrivateConversationFileId is accepted;
        /// its FileId and FileName are unpacked and passed to the aggregate.
        /// </summary>
        public Task<FileTransferResponse> DownloadFileAsync(string remoteUserId, IFileId fileId)
        {
            AssertionHelper.NotNull(remoteUserId, nameof(remoteUserId));

            AssertionHelper.NotNull(fileId, nameof(fileId));

            disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(DownloadFileAsync)}' as this instance has been disposed.");

            fileTransferCacheProvider.AssertFileTransferSupported();

            if (!conversationAggregatesByChatId.TryGetValue(
                    remoteUserId, out IPrivateConversationAggregate privateConversationAggregate))
            {
                throw new InvalidOperationException(
                    $"Cannot download file for remote user ID '{remoteUserId}' as the private chat has not been " +
                    $"explicitly opened.");
            }

            if (!(fileId is PrivateConversationFileId privateIncomingFileId))
            {
                throw new ArgumentException(
                    $"Cannot download file '{fileId}' from private conversation with '{remoteUserId}' because " +
                    $"the provided file identifier cannot be used for private conversations.");
            }

            return privateConversationAggregate.DownloadFileAsync(privateIncomingFileId.FileId, privateIncomingFileId.FileName);
        }
        
        /// <summary>
        /// Also called by OnAudioCall to give each incoming audio call the ID that later appears in
        /// IncomingCallReceived.
        /// </summary>
        public string CreateCallId()
        {
            this.disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(this.CreateCallId)}' as this instance has been disposed.");

            return this.callIdProvider.CreateCallId();
        }

        /// <summary>
        /// chatId must pass ChatIdHelper.AssertValid for a private chat but is looked up as given,
        /// without normalization. Because the method is async, every failing check, the call ID
        /// check included, ends up in the returned task instead of being thrown when the method is
        /// called.
        /// </summary>
        public async Task StartCallAsync(string callId, string chatId, string initialOffer)
        {
            this.callIdProvider.AssertCallIdValid(callId);
            
            ChatIdHelper.AssertValid(chatId, ChatType.Private);
            
            AssertionHelper.NotNull(initialOffer, nameof(initialOffer));

            this.disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(this.StartCallAsync)}' as this instance has been disposed.");

            if (!this.conversationAggregatesByChatId.TryGetValue(chatId, out IPrivateConversationAggregate conversation))
            {
                throw new InvalidOperationException($"Cannot start call as no conversation aggregate exists for the provided chat ID '{chatId}'.");
            }

            await conversation.StartCallAsync(callId, initialOffer);
        }

        /// <summary>
        /// Synchronous, and chatId only needs to be non-empty; a failing check or an error from the
        /// aggregate's EndCall is thrown straight to the caller.
        /// </summary>
        public void EndCall(string callId, string chatId)
        {
            this.callIdProvider.AssertCallIdValid(callId);
            
            AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
            
            this.disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(this.EndCall)}' as this instance has been disposed.");
            
            if (!this.conversationAggregatesByChatId.TryGetValue(chatId, out IPrivateConversationAggregate conversation))
            {
                throw new InvalidOperationException($"Cannot end call as no conversation aggregate exists for the provided chat ID '{chatId}'.");
            }

            conversation.EndCall(callId);
        }
        
        /// <summary>
        /// Not async, unlike StartCallAsync: the argument, disposal and lookup checks throw
        /// synchronously, and only the aggregate's renegotiation runs inside the returned task.
        /// </summary>
        public Task RenegotiateCallAsync(string callId, string chatId, string initialOffer)
        {
            this.callIdProvider.AssertCallIdValid(callId);
            
            AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
            
            AssertionHelper.NotNullOrEmpty(initialOffer, nameof(initialOffer));
            
            this.disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(this.RenegotiateCallAsync)}' as this instance has been disposed.");

            if (!this.conversationAggregatesByChatId.TryGetValue(chatId, out IPrivateConversationAggregate conversation))
            {
                throw new InvalidOperationException($"Cannot renegotiate call as no conversation aggregate exists for the provided chat ID '{chatId}'.");
            }

            return conversation.RenegotiateCallAsync(callId, initialOffer);
        }
        
        /// <summary>
        /// The answer must be non-empty and is passed with callId to the aggregate stored under
        /// chatId; checks throw synchronously, as in RenegotiateCallAsync.
        /// </summary>
        public Task SendCallAnswerAsync(string callId, string chatId, string answer)
        {
            this.callIdProvider.AssertCallIdValid(callId);
            
            AssertionHelper.NotNullOrEmpty(answer, nameof(answer));
            
            this.disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(this.SendCallAnswerAsync)}' as this instance has been disposed.");

            if (!this.conversationAggregatesByChatId.TryGetValue(chatId, out IPrivateConversationAggregate conversation))
            {
                throw new InvalidOperationException($"Cannot set call answer as no conversation aggregate exists for the provided chat ID '{chatId}'.");
            }

            return conversation.SendCallAnswerAsync(callId, answer);
        }

        /// <summary>
        /// The call IDs announced through IncomingCallReceived are the ones OnAudioCall registers
        /// with AddIncomingAudioCall, and this method forwards such an ID to the aggregate stored
        /// under chatId.
        /// </summary>
        public Task AcceptCallAsync(string callId, string chatId)
        {
            this.callIdProvider.AssertCallIdValid(callId);
            
            this.disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(this.AcceptCallAsync)}' as this instance has been disposed.");
            
            if (!this.conversationAggregatesByChatId.TryGetValue(chatId, out IPrivateConversationAggregate conversation))
            {
                throw new InvalidOperationException($"Cannot set call answer as no conversation aggregate exists for the provided call ID '{callId}'.");
            }

            return conversation.AcceptCallAsync(callId);
        }
        
        /// <summary>
        /// Synchronous; lookup failures and errors from the aggregate's RejectCall are thrown
        /// directly to the caller.
        /// </summary>
        public void RejectCall(string callId, string chatId)
        {
            this.callIdProvider.AssertCallIdValid(callId);
            
            this.disposalFlag.AssertNotDisposed(
                $"Cannot perform operation '{nameof(this.RejectCall)}' as this instance has been disposed.");
            
            if (!this.conversationAggregatesByChatId.TryGetValue(chatId, out IPrivateConversationAggregate conversation))
            {
                throw new InvalidOperationException($"Cannot reject call as no conversation aggregate exists for the provided chat ID '{chatId}'.");
            }

            conversation.RejectCall(callId);
        }

        private void OnInstantMessagingCall(WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall> callReceivedEventArgs)
        {
            // Normalize the remote participant URI to the remote user ID to get the conversation.
            string remoteUserId = ChatIdHelper.NormalizeAndValidate(callReceivedEventArgs.RemoteParticipant.Uri, ChatType.Private);
            
            // If calls are being denied then immediately decline the incoming call and take no further action.
            if (isDecliningIncomingInstantMessagingCalls)
            {
                Logger.Verbose(
                    "Handling incoming call for remote user '{0}' by declining call at local endpoint as the " +
                    "conversation manager is currently configured to decline incoming instant messaging calls.",
                    remoteUserId);

                // BusyHere becomes the SIP response sent for the call; when this path is taken,
                // the call is never attached to a conversation and no conversation is created for
                // the caller.
                callReceivedEventArgs.Call.Decline((int)WrappedSipErrorCode.BusyHere);

                return;
            }

            // Both values travel with the call into the aggregate; the log lines record only the
            // message's length, not its text.
            string message = callReceivedEventArgs.ToastMessage.Message;

            string displayName = callReceivedEventArgs.RemoteParticipant.DisplayName;

            // Get existing or create new conversation
            if (!conversationAggregatesByChatId.TryGetValue(remoteUserId, out IPrivateConversationAggregate? privateConversationAggregate))
            {
                // We create the file transfer manager as soon as the private conversation is opened rather than waiting
                // until we need to actually transfer a file as it simplifies our cleanup and state requirements.
                IFileTransferCache fileTransferCache = fileTransferCacheProvider.CreateFileTransferCache();
                
                Logger.Verbose(
                    "Handling incoming call for remote user '{0}' with message length '{1}' and display name '{2}' " +
                    "by creating new conversation. The file transfer cache has been created as '{3}'.",
                    remoteUserId,
                    message.Length,
                    displayName,
                    fileTransferCache);

                privateConversationAggregate = privateInstantMessagingConversationFactory.CreateInstantMessagingConversation(
                    remoteUserId, localEndpointResolver.Dependency!, fileTransferCache);

                // Reassigned from AddImConversation so that if another thread stored a
                // conversation for this user first, the call is added to that stored one rather
                // than to the duplicate it just disposed.
                privateConversationAggregate = AddImConversation(privateConversationAggregate);
            }
            else
            {
                Logger.Verbose(
                    "Handling incoming call for remote user '{0}' with message length '{1}' and display name " +
                    "'{2}' by adding call to existing conversation.",
                    remoteUserId,
                    message.Length,
                    displayName);
            }

            privateConversationAggregate!.AddIncomingCall(callReceivedEventArgs.Call, message, displayName);

            // Hangup and decline the call if we aren't accepting incoming calls. This must be checked again after we
            // add the incoming call to the conversation because a race condition could exist between this method
            // handling the call on the UCMA thread pool thread and SetDeclineIncomingInstantMessagingCalls being
            // invoked.
            if (isDecliningIncomingInstantMessagingCalls)
            {
                Logger.Verbose(
                    "Taking corrective action on recently added incoming call for remote user '{0}' by " +
                    "terminating call at local endpoint as the conversation manager has since been configured to " +
                    "decline incoming instant messaging calls.",
                    remoteUserId);

                // Closes every IM call in this conversation, including calls that were present
                // before this one arrived.
                privateConversationAggregate.CloseAllInstantMessagingCalls();
            }
        }

        /// <summary>
        /// File transfer calls are not affected by the decline flag; each one is attached to a
        /// conversation, which is created here if needed.
        /// </summary>
        private void OnFileTransferCall(WrappedCallReceivedEventArgs<IWrappedFileTransferCall> callReceivedEventArgs)
        {
            // Check the RemoteParticipant first, and fall back to the RemoteEndpoint if that is null.
            string remoteUserId = ChatIdHelper.NormalizeAndValidate(
                callReceivedEventArgs.RemoteParticipant != null ? callReceivedEventArgs.RemoteParticipant.Uri : 
                    callReceivedEventArgs.Call.RemoteEndpoint.RemoteParticipant.Uri,
                    ChatType.Private);

            // Get existing or create new conversation, we can get a file transfer call before the IM call in a
            // scenario where we transition from an ongoing P2P conversation to a P2P call.
            if (!conversationAggregatesByChatId.TryGetValue(remoteUserId, out IPrivateConversationAggregate? privateConversationAggregate))
            {
                // We create the file transfer manager as soon as the private conversation is opened rather than waiting
                // until we need to actually transfer a file as it simplifies our cleanup and state requirements.
                IFileTransferCache fileTransferCache = fileTransferCacheProvider.CreateFileTransferCache();

                Logger.Verbose(
                    "Handling incoming file transfer call for remote user '{0}' by creating new conversation. " +
                    "The file transfer cache manager has been created as '{1}'.",
                    remoteUserId,
                    fileTransferCache);

                privateConversationAggregate =
                    privateInstantMessagingConversationFactory.CreateInstantMessagingConversation(
                        remoteUserId, localEndpointResolver.Dependency!, fileTransferCache);

                privateConversationAggregate = AddImConversation(privateConversationAggregate);
            }
            else
            {
                Logger.Verbose(
                    "Handling incoming file transfer call for remote user '{0}' by adding call to existing " +
                    "conversation.",
                    remoteUserId);
            }

            // The raw call is wrapped together with the normalized user ID before the aggregate
            // receives it.
            IManagedFileTransferCall managedFileTransferCall =
                managedFileTransferCallFactory.Create(callReceivedEventArgs.Call, remoteUserId);

            privateConversationAggregate!.AddIncomingFileTransferCall(managedFileTransferCall);
        }

        /// <summary>
        /// Unlike the IM handler, a URI that fails normalization is handled here: the
        /// ArgumentException is logged and the call declined with the Decline code instead of
        /// BusyHere. An existing conversation is reused without logging.
        /// </summary>
        private void OnAudioCall(WrappedCallReceivedEventArgs<IWrappedAudioCall> callReceivedEventArgs)
        {
            string? remoteUserId = null;

            try
            {
                remoteUserId = 
                    ChatIdHelper.NormalizeAndValidate(callReceivedEventArgs.RemoteParticipant.Uri, ChatType.Private);
            }
            catch (ArgumentException e)
            {
                Logger.Error(
                    "Handling a failure to parse the remote user ID from URI '{0}' while handling an " +
                    "incoming call by declining the call. See the exception for details.",
                    e,
                    callReceivedEventArgs.RemoteParticipant.Uri);
            }

            // remoteUserId is still null only when NormalizeAndValidate threw ArgumentException;
            // other exceptions are not caught and leave the method.
            if (remoteUserId == null)
            {
                try
                {
                    callReceivedEventArgs.Call.Decline((int)WrappedSipErrorCode.Decline);
                }
                catch (WrappedRealTimeException e)
                {
                    // An error while declining is only logged, and the method returns without
                    // taking further action on the call.
                    Logger.Verbose("An error occurred while declining an incoming audio call. See the exception for details", e);
                }

                return;
            }

            string displayName = callReceivedEventArgs.RemoteParticipant.DisplayName;

            // Get existing or create new conversation
            if (!conversationAggregatesByChatId.TryGetValue(remoteUserId, out IPrivateConversationAggregate? privateConversationAggregate))
            {
                // We create the file transfer manager as soon as the private conversation is opened rather than waiting
                // until we need to actually transfer a file as it simplifies our cleanup and state requirements.
                IFileTransferCache fileTransferCache = fileTransferCacheProvider.CreateFileTransferCache();

                Logger.Verbose(
                    "Handling incoming audio call for remote user '{0}' with display name '{1}' by creating a new " +
                    "conversation. The file transfer cache has been created as '{2}'.",
                    remoteUserId,
                    displayName,
                    fileTransferCache);

                privateConversationAggregate = privateInstantMessagingConversationFactory.CreateInstantMessagingConversation(
                    remoteUserId, localEndpointResolver.Dependency!, fileTransferCache);

                privateConversationAggregate = AddImConversation(privateConversationAggregate);
            }

            // This ID both registers the call on the aggregate and goes out in
            // IncomingCallReceived, which is how a later AcceptCallAsync or RejectCall call finds
            // this particular call.
            string callId = CreateCallId();

            privateConversationAggregate!.AddIncomingAudioCall(callId, callReceivedEventArgs.Call, displayName);

            // Raised after the call has been added to the aggregate, so a subscriber that answers
            // at once through AcceptCallAsync finds the conversation and the call already in
            // place.
            EventUtilities.SafeRaise(
                this,
                ref IncomingCallReceived,
                new IncomingCallReceivedEventArgs(
                    callId,
                    remoteUserId,
                    ChatType.Private));
        }

        private void OnLocalEndpointEstablished(object? sender, EventArgs eventArgs)
        {
            // Store a local reference rather than using the Dependency property repeatedly to avoid a TOCTOU race
            // condition.
            IWrappedLocalEndpoint localEndpoint = localEndpointResolver.Dependency!;

            // Runs each time EndpointEstablished is raised, and each run registers the handlers
            // again on whichever endpoint is current then.
            RegisterLocalEndpointEventHandlers(localEndpoint);
        }

        /// <summary>
        /// Stores the conversation under its remote user and returns the one stored there: when another
        /// conversation for that user was stored first, this one is disposed and that one is returned.
        /// </summary>
        private IPrivateConversationAggregate AddImConversation(IPrivateConversationAggregate privateConversationAggregate)
        {
            AssertionHelper.NotNull(
                privateConversationAggregate, nameof(privateConversationAggregate));

            try
            {
                // Use TryAdd to avoid overwriting an existing private conversation in the event
                // that we don't resolve the conversation ID correctly in OnInstantMessagingCall.
                if (!conversationAggregatesByChatId.TryAdd(
                        privateConversationAggregate.RemoteUserId, privateConversationAggregate))
                {
                    Logger.Error(
                        "Could not add IM call with remote participant '{1}' as a unique call ID could not be " +
                        "generated.",
                        privateConversationAggregate.RemoteUserId ?? "<unknown>");
                    // The aggregate that lost the race is disposed and never gets this manager's
                    // handlers; the stored one received them when it was added.
                    privateConversationAggregate.Dispose();
                    // Returns the stored aggregate; only if that entry has been removed in between
                    // does the freshly disposed one come back.
                    return conversationAggregatesByChatId.TryGetValue(
                        privateConversationAggregate.RemoteUserId, out IPrivateConversationAggregate? storedConversationAggregate)
                        ? storedConversationAggregate
                        : privateConversationAggregate;
                }
            }
            catch (OverflowException e)
            {
                Logger.Error(
                    "Could not add new private conversation with remote user '{0}' and ID '{1}' as the maximum " +
                    "number of conversations has already been added. See the exception for details.",
                    e,
                    privateConversationAggregate.RemoteUserId);
            }

            Logger.Info(
                "Added new private conversation with remote user '{0}'.",
                privateConversationAggregate.RemoteUserId);

            // Handlers are attached only after the aggregate is stored, so events it raised before
            // this point are not forwarded.
            RegisterConversationEventHandlers(privateConversationAggregate);

            return privateConversationAggregate;
        }

        private void AddAudioCallConversation(
            string audioCallId, IPrivateConversationAggregate privateConversationAggregate)
        {
            AssertionHelper.NotNullOrEmpty(audioCallId, nameof(audioCallId));

            AssertionHelper.NotNull(
                privateConversationAggregate, nameof(privateConversationAggregate));

            RegisterConversationEventHandlers(privateConversationAggregate);
        }

        /// <summary>
        /// Unhooks before disposing, so events the aggregate raises while it is disposing are not
        /// forwarded from this manager. The dictionary is left alone: CloseChat and CloseAllChats
        /// remove the entry themselves, while Dispose leaves entries in place.
        /// </summary>
        private void CleanUpConversationAggregate(IPrivateConversationAggregate privateConversationAggregate)
        {
            AssertionHelper.NotNull(
                privateConversationAggregate, nameof(privateConversationAggregate));

            Logger.Verbose(
                "Cleaning up conversation with remote user '{0}' by removing event handlers and disposing " +
                "conversation.",
                privateConversationAggregate.RemoteUserId);

            UnregisterConversationEventHandlers(privateConversationAggregate);

            privateConversationAggregate.Dispose();

            Logger.Info(
                "Finished removal and cleanup of conversation with remote user '{0}'.",
                privateConversationAggregate.RemoteUserId);
        }

        /// <summary>
        /// Seven subscriptions, each matched by a removal in UnregisterConversationEventHandlers.
        /// An event added here without its removal there would leave disposed aggregates holding a
        /// delegate that references this manager.
        /// </summary>
        private void RegisterConversationEventHandlers(
            IPrivateConversationAggregate privateConversationAggregate)
        {
            AssertionHelper.NotNull(
                privateConversationAggregate, nameof(privateConversationAggregate));

            privateConversationAggregate.IncomingChatStateChanged += OnIncomingChatStateChanged;

            privateConversationAggregate.MessageReceived += OnMessageReceived;

            privateConversationAggregate.RemoteComposingStateChanged += OnRemoteComposingStateChanged;

            privateConversationAggregate.MultipartyChatEscalationRequested += OnMultipartyChatEscalationRequested;
            
            privateConversationAggregate.CallOfferReceived += OnCallOfferReceived;
            
            privateConversationAggregate.CallAnswerReceived += OnCallAnswerReceived;
            
            privateConversationAggregate.CallEnded += OnCallEnded;
        }

        /// <summary>
        /// Removes exactly the seven handlers that RegisterConversationEventHandlers adds.
        /// </summary>
        private void UnregisterConversationEventHandlers(
            IPrivateConversationAggregate privateConversationAggregate)
        {
            AssertionHelper.NotNull(
                privateConversationAggregate, nameof(privateConversationAggregate));

            privateConversationAggregate.IncomingChatStateChanged -= OnIncomingChatStateChanged;

            privateConversationAggregate.MessageReceived -= OnMessageReceived;

            privateConversationAggregate.RemoteComposingStateChanged -= OnRemoteComposingStateChanged;

            privateConversationAggregate.MultipartyChatEscalationRequested -= OnMultipartyChatEscalationRequested;
            
            privateConversationAggregate.CallOfferReceived -= OnCallOfferReceived;
            
            privateConversationAggregate.CallAnswerReceived -= OnCallAnswerReceived;
            
            privateConversationAggregate.CallEnded -= OnCallEnded;
        }

        /// <summary>
        /// The aggregate's RemoteComposingStateChanged is raised again under the name
        /// ComposingStateChanged; the original sender is not passed on, and SafeRaise receives this
        /// manager instead.
        /// </summary>
        private void OnRemoteComposingStateChanged(
            object? sender, ComposingStateChangedEventArgs composingStateChangedEventArgs) =>
            EventUtilities.SafeRaise(this, ref ComposingStateChanged, composingStateChangedEventArgs);

        /// <summary>
        /// Passes the arguments through unchanged; the original sender is not passed on.
        /// </summary>
        private void OnMessageReceived(object? sender, MessageReceivedEventArgs messageReceivedEventArgs) =>
            EventUtilities.SafeRaise(this, ref MessageReceived, messageReceivedEventArgs);

        /// <summary>
        /// Passes the arguments through unchanged; the original sender is not passed on.
        /// </summary>
        private void OnIncomingChatStateChanged(
            object? sender, IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs) =>
            EventUtilities.SafeRaise(this, ref IncomingChatStateChanged, incomingChatStateChangedEventArgs);

        /// <summary>
        /// Passes the arguments through unchanged; the original sender is not passed on.
        /// </summary>
        private void OnMultipartyChatEscalationRequested(
            object? sender, MultipartyChatEscalationRequestedEventArgs multipartyChatEscalationRequestedEventArgs) =>
            EventUtilities.SafeRaise(this, ref MultipartyChatEscalationRequested, multipartyChatEscalationRequestedEventArgs);

        /// <summary>
        /// The IM handler is always registered, the file transfer handler only when the provider
        /// reports support, and the audio handler only when PrivateAudio is among the supported
        /// modalities.
        /// </summary>
        private void RegisterLocalEndpointEventHandlers(IWrappedLocalEndpoint localEndpoint)
        {
            AssertionHelper.NotNull(localEndpoint, nameof(localEndpoint));

            localEndpoint.RegisterForIncomingCall(OnInstantMessagingCall);

            if (fileTransferCacheProvider.IsFileTransferSupported)
            {
                localEndpoint.RegisterForIncomingCall(OnFileTransferCall);
            }

            if (this.supportedModalities.HasFlag(SupportedModalities.PrivateAudio))
            {
                localEndpoint.RegisterForIncomingCall(OnAudioCall);
            }
        }

        /// <summary>
        /// Checks the same two conditions as RegisterLocalEndpointEventHandlers, so it removes the
        /// handlers that method would have added under the same settings.
        /// </summary>
        private void UnregisterLocalEndpointEventHandlers(IWrappedLocalEndpoint localEndpoint)
        {
            AssertionHelper.NotNull(localEndpoint, nameof(localEndpoint));

            localEndpoint.UnregisterForIncomingCall(OnInstantMessagingCall);

            if (fileTransferCacheProvider.IsFileTransferSupported)
            {
                localEndpoint.UnregisterForIncomingCall(OnFileTransferCall);
            }

            if (this.supportedModalities.HasFlag(SupportedModalities.PrivateAudio))
            {
                localEndpoint.UnregisterForIncomingCall(OnAudioCall);
            }
        }
        
        /// <summary>
        /// Passes the offer arguments through unchanged; the original sender is not passed on.
        /// </summary>
        private void OnCallOfferReceived(object? sender, CallOfferReceivedEventArgs eventArgs) =>
            EventUtilities.SafeRaise(this, ref this.CallOfferReceived, eventArgs);

        /// <summary>
        /// Passes the answer arguments through unchanged; the original sender is not passed on.
        /// </summary>
        private void OnCallAnswerReceived(object? sender, CallAnswerReceivedEventArgs eventArgs) =>
            EventUtilities.SafeRaise(this, ref this.CallAnswerReceived, eventArgs);

        /// <summary>
        /// Passes the arguments through unchanged; the original sender is not passed on.
        /// </summary>
        private void OnCallEnded(object? sender, CallEndedEventArgs eventArgs) =>
            EventUtilities.SafeRaise(this, ref this.CallEnded, eventArgs);
    }
}
