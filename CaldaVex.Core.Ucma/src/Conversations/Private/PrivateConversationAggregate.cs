/*
 * Combines every call with one remote user (instant messaging, file transfer and relayed audio)
 * into a single private chat, and turns their events into this class's chat-level events. A state
 * provider holds the conversations and calls. Its ConversationAdded and CallAdded events drive
 * handler registration, which is undone on termination, escalation or disposal. Inbound text runs
 * from the flow event through the formatter and alert transformer to the provider, and the
 * provider's MessageReceived is archived and re-raised. Message sends and composing notifications
 * share one operation buffer, uploads of attached files use a second, and Dispose cancels both
 * before flushing the calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Conversations.Archiving;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using ContentType = System.Net.Mime.ContentType;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    /// <summary>
    /// Owns the history manager and the file transfer cache it is given, and disposes both in
    /// Dispose. It listens to six state provider events from construction until disposal. Audio
    /// call methods look calls up by string id through the provider. Instant messaging and file
    /// transfer calls are reached through the conversations the provider hands back.
    /// </summary>
    internal sealed class PrivateConversationAggregate : IPrivateConversationAggregate, IDisposable
    {
        #region Events

        /// <summary>
        /// Relayed unchanged from the state provider's own IncomingChatStateChanged in
        /// OnIncomingChatStateChanged.
        /// </summary>
        public event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged;
        /// <summary>
        /// Raised from the state provider's ComposingStateChanged. Flow-level composing changes are
        /// handed to composingStateStrategy instead.
        /// </summary>
        public event EventHandler<ComposingStateChangedEventArgs> RemoteComposingStateChanged;
        /// <summary>
        /// Raised from two places: after the state provider reports a message, and from
        /// HandleFileTransferCallEstablished with a download link message for a received file.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
        /// <summary>
        /// Raised only after the conversation has been handed to the provider's escalation handling
        /// and this instance has stopped listening to it and its first call.
        /// </summary>
        public event EventHandler<MultipartyChatEscalationRequestedEventArgs> MultipartyChatEscalationRequested;
        /// <summary>
        /// Raised only for audio calls that are in the Incoming state when the provider reports
        /// them added.
        /// </summary>
        public event EventHandler<IncomingCallReceivedEventArgs> IncomingCallReceived;
        /// <summary>
        /// This and the next two events are forwarded verbatim from registered audio calls, with
        /// this instance as sender.
        /// </summary>
        public event EventHandler<CallEndedEventArgs> CallEnded;
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        #endregion

        #region Fields

        private readonly IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider;
        private readonly IWrappedLocalEndpoint localEndpoint;
        /// <summary>
        /// Shared by message sends and both composing notifications, so those operations queue
        /// together on one buffer.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        /// <summary>
        /// Kept apart from asyncOperationBuffer so that uploads of files referenced in a message
        /// queue separately from the message text itself. Dispose cancels both buffers.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer fileUploadAsyncOperationBuffer;
        private readonly ITimestampProvider timestampProvider;
        private readonly IComposingStateStrategy composingStateStrategy;
        private readonly IFileTransferRejecter fileTransferRejecter;
        /// <summary>
        /// TrySet lets Dispose run its teardown only once. AssertNotDisposed guards
        /// TakeConversationToEscalate and UploadFileAsync.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("PrivateConversationAggregate");
        private readonly PerformanceCounterBundle counterBundle;
        /// <summary>
        /// Keyed by file id. UploadFileAsync stores streams here, and DownloadFileAsync and
        /// ProcessFileUploadMessagePart read them back.
        /// </summary>
        private readonly IFileTransferCache fileTransferCache;
        /// <summary>
        /// OR-ed with the call's own IsImmediateAutoAcceptNeeded in AddIncomingCall to decide
        /// whether a new instant messaging call is accepted at once.
        /// </summary>
        private readonly bool autoAcceptAllIncomingCalls;
        private readonly IOrderingIdProvider orderingIdProvider;
        private readonly IMessageFormatterStrategy<string, IMessageContent> inboundMessageFormatterStrategy;
        private readonly IOutboundMessageGenerationStrategy outboundMessageGenerationStrategy;
        private readonly IDependencyResolver<string> localUserIdResolver;
        /// <summary>
        /// Its DisplayName is set when a call becomes Established and when the conversation reports
        /// changed properties for the remote participant.
        /// </summary>
        private readonly IDisplayNamePublisher<string> remoteUserDisplayNamePublisher;
        /// <summary>
        /// Tracks the missed state of messages and archives them. A new incoming call marks new
        /// messages missed, while composing, reading, sending and accepting a chat request clear
        /// it.
        /// </summary>
        private readonly IPrivateConversationHistoryManager privateConversationHistoryManager;
        private readonly IMessageSequenceIdProvider messageSequenceIdProvider;
        private readonly IUniqueIdProvider uniqueIdProvider;
        private readonly IComposingStateAsyncOperationFactory composingStateAsyncOperationFactory;
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;
        private readonly IMessageContentTransformer messageContentTransformer;
        private readonly IUploadFileAsyncOperationFactory uploadFileAsyncOperationFactory;
        /// <summary>
        /// Applied to formatted inbound text before the empty-body check, so a transform that
        /// removes every part causes the message to be dropped.
        /// </summary>
        private readonly IMesageContentAlertTransformer messageContentAlertTransformer;

        #endregion

        #region Properties

        /// <summary>
        /// Read from the state provider on each access. It appears in every log line and in the
        /// event arguments built here.
        /// </summary>
        public string RemoteUserId => privateConversationAggregateStateProvider.RemoteUserId;

        #endregion

        #region Methods

        /// <summary>
        /// Every dependency except the boolean policy flag must be non-null, as the assertions
        /// below require. The six provider handlers are attached before the remaining fields are
        /// stored.
        /// </summary>
        public PrivateConversationAggregate(IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider, IWrappedLocalEndpoint localEndpoint, ISimpleAsyncOperationBuffer asyncOperationBuffer, ISimpleAsyncOperationBuffer fileUploadAsyncOperationBuffer, IFileTransferRejecter fileTransferRejecter, ITimestampProvider timestampProvider, IMessageSequenceIdProvider messageSequenceIdProvider, IComposingStateStrategy composingStateStrategy, PerformanceCounterBundle counterBundle, bool autoAcceptAllIncomingCalls, IOrderingIdProvider orderingIdProvider, IMessageFormatterStrategy<string, IMessageContent> inboundMessageFormatterStrategy, IOutboundMessageGenerationStrategy outboundMessageGenerationStrategy, IDependencyResolver<string> localUserIdResolver, IDisplayNamePublisher<string> remoteUserDisplayNamePublisher, IPrivateConversationHistoryManager privateConversationHistoryManager, IUniqueIdProvider uniqueIdProvider, IComposingStateAsyncOperationFactory composingStateAsyncOperationFactory, IFileTransferCache fileTransferCache, IFileSizeDescriptionGenerator fileSizeDescriptionGenerator, IMessageContentTransformer messageContentTransformer, IUploadFileAsyncOperationFactory uploadFileAsyncOperationFactory, IMesageContentAlertTransformer messageContentAlertTransformer)
        {
            AssertionHelper.NotNull(privateConversationAggregateStateProvider, "privateConversationAggregateStateProvider");
            AssertionHelper.NotNull(localEndpoint, "localEndpoint");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(fileUploadAsyncOperationBuffer, "fileUploadAsyncOperationBuffer");
            AssertionHelper.NotNull(fileTransferRejecter, "fileTransferRejecter");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(messageSequenceIdProvider, "messageSequenceIdProvider");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            AssertionHelper.NotNull(composingStateStrategy, "composingStateStrategy");

            AssertionHelper.NotNull(orderingIdProvider, "orderingIdProvider");
            AssertionHelper.NotNull(inboundMessageFormatterStrategy, "inboundMessageFormatterStrategy");
            AssertionHelper.NotNull(outboundMessageGenerationStrategy, "outboundMessageGenerationStrategy");
            AssertionHelper.NotNull(localUserIdResolver, "localUserIdResolver");
            AssertionHelper.NotNull(remoteUserDisplayNamePublisher, "remoteUserDisplayNamePublisher");
            AssertionHelper.NotNull(privateConversationHistoryManager, "privateConversationHistoryManager");
            AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
            AssertionHelper.NotNull(composingStateAsyncOperationFactory, "composingStateAsyncOperationFactory");
            AssertionHelper.NotNull(fileTransferCache, "fileTransferCache");
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, "fileSizeDescriptionGenerator");
            AssertionHelper.NotNull(messageContentTransformer, "messageContentTransformer");
            AssertionHelper.NotNull(uploadFileAsyncOperationFactory, "uploadFileAsyncOperationFactory");
            AssertionHelper.NotNull(messageContentAlertTransformer, "messageContentAlertTransformer");

            // These six subscriptions are removed again in Dispose. Handlers for conversations,
            // calls and flows are attached later, as the provider and calls report them.
            this.privateConversationAggregateStateProvider = privateConversationAggregateStateProvider;
            this.privateConversationAggregateStateProvider.ConversationAdded += OnConversationAdded;
            this.privateConversationAggregateStateProvider.ConversationRemoved += OnConversationRemoved;
            this.privateConversationAggregateStateProvider.CallAdded += OnCallAdded;
            this.privateConversationAggregateStateProvider.ComposingStateChanged += OnComposingStateChanged;
            this.privateConversationAggregateStateProvider.IncomingChatStateChanged += OnIncomingChatStateChanged;
            this.privateConversationAggregateStateProvider.MessageReceived += OnMessageReceived;

            this.localEndpoint = localEndpoint;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.fileUploadAsyncOperationBuffer = fileUploadAsyncOperationBuffer;
            this.fileTransferRejecter = fileTransferRejecter;
            this.timestampProvider = timestampProvider;
            this.messageSequenceIdProvider = messageSequenceIdProvider;
            this.composingStateStrategy = composingStateStrategy;
            this.counterBundle = counterBundle;
            this.autoAcceptAllIncomingCalls = autoAcceptAllIncomingCalls;
            this.orderingIdProvider = orderingIdProvider;
            this.inboundMessageFormatterStrategy = inboundMessageFormatterStrategy;
            this.outboundMessageGenerationStrategy = outboundMessageGenerationStrategy;
            this.localUserIdResolver = localUserIdResolver;
            this.remoteUserDisplayNamePublisher = remoteUserDisplayNamePublisher;
            this.privateConversationHistoryManager = privateConversationHistoryManager;
            this.uniqueIdProvider = uniqueIdProvider;
            this.composingStateAsyncOperationFactory = composingStateAsyncOperationFactory;
            this.fileTransferCache = fileTransferCache;
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
            this.messageContentTransformer = messageContentTransformer;
            this.uploadFileAsyncOperationFactory = uploadFileAsyncOperationFactory;
            this.messageContentAlertTransformer = messageContentAlertTransformer;
        }

        /// <summary>
        /// Teardown order: stop queued work, take all calls out of the provider while it disposes
        /// itself, dispose the owned history manager and cache, detach from the provider, then
        /// clean up each flushed call.
        /// </summary>
        public void Dispose()
        {
            // A second call finds the flag already set and returns without doing anything.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            // Canceling first makes pending sends, composing notifications and uploads end with
            // cancellation instead of running against calls that are about to be flushed.
            asyncOperationBuffer.CancelAll(true);
            fileUploadAsyncOperationBuffer.CancelAll(true);
            
            IEnumerable<IWrappedCall> wrappedCalls;

            //Clean up the calls and the state provider
            try
            {
                // Returns the calls the provider still held, so they can be cleaned up below once
                // the provider itself is disposed.
                wrappedCalls = privateConversationAggregateStateProvider.FlushCallsAndDispose();
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to clean-up instant messaging conversation '{0}' as the state provider is in an invalid state. See the exception for details.", e, RemoteUserId);
                return;
            }

            privateConversationHistoryManager.Dispose();
            fileTransferCache.Dispose();

            //Unsubscribe from underlying events
            privateConversationAggregateStateProvider.ConversationAdded -= OnConversationAdded;
            privateConversationAggregateStateProvider.ConversationRemoved -= OnConversationRemoved;
            privateConversationAggregateStateProvider.CallAdded -= OnCallAdded;
            privateConversationAggregateStateProvider.ComposingStateChanged -= OnComposingStateChanged;
            privateConversationAggregateStateProvider.IncomingChatStateChanged -= OnIncomingChatStateChanged;
            privateConversationAggregateStateProvider.MessageReceived -= OnMessageReceived;

            if (!wrappedCalls.Any())
            {
                return;
            }

            // CleanUpCall is async void, so each call is unhooked and then disposed or terminated
            // without Dispose waiting for any termination to finish.
            foreach (IWrappedCall call in wrappedCalls)
            {
                CleanUpCall(call);
            }
        }

        /// <summary>
        /// Accepts every conversation the provider links to the request id, then clears the missed
        /// flag on all messages. A null result from the provider ends the method without touching
        /// the missed state.
        /// </summary>
        public async Task AcceptChatRequestAsync(PrivateChatRequestId privateChatRequestId)
        {
            AssertionHelper.NotNull(privateChatRequestId, "privateChatRequestId");

            IEnumerable<IConversation> conversationsForAccepting = privateConversationAggregateStateProvider.GetConversationsForAccepting(privateChatRequestId);
            if (conversationsForAccepting == null)
            {
                return;
            }

            foreach (var conversation in conversationsForAccepting)
            {
                // The instant messaging call is accepted first. The conversation's file transfer
                // calls are then accepted concurrently. Failures in either are logged by the
                // accept helpers rather than thrown.
                if (conversation.WrappedInstantMessagingCall != null)
                {
                    await AcceptCallAsync(conversation.WrappedInstantMessagingCall);
                }

                await Task.WhenAll(conversation.ManagedFileTransferCalls.Select(AcceptFileTransferCallAsync));
            }

            privateConversationHistoryManager.SetAllMessagesAsNotMissed();
        }

        /// <summary>
        /// Failures of the listed kinds are logged with the call id and swallowed, so one failed
        /// transfer does not stop the others accepted alongside it through Task.WhenAll. Any other
        /// exception type still propagates to the caller.
        /// </summary>
        public async Task AcceptFileTransferCallAsync(IManagedFileTransferCall fileTransferCall)
        {
            AssertionHelper.NotNull(fileTransferCall, "fileTransferCall");

            try
            {
                await fileTransferCall.AcceptAsync();
            }
            catch (ArgumentNullException e)
            {
                Logger.Error("Could not accept file transfer call '{0}' with remote user '{1}'. See the exception for details.", e, fileTransferCall.CallId, RemoteUserId);
            }
            catch (ArgumentException e)
            {
                Logger.Error("Could not accept file transfer call '{0}' with remote user '{1}'. See the exception for details.", e, fileTransferCall.CallId, RemoteUserId);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Could not accept file transfer call '{0}' with remote user '{1}'. See the exception for details.", e, fileTransferCall.CallId, RemoteUserId);
            }
            catch (WrappedOperationFailureException e)
            {
                Logger.Error("Could not accept file transfer call '{0}' with remote user '{1}' as the operation failed due to '{2}'. See the exception for details.", e, fileTransferCall.CallId, RemoteUserId, e.FailureReason);
            }
            catch (WrappedOperationTimeoutException e)
            {
                Logger.Error("Could not accept file transfer call '{0}' with remote user '{1}' as the operation timed out. See the exception for details.", e, fileTransferCall.CallId, RemoteUserId);
            }
            catch (WrappedRealTimeException e)
            {
                Logger.Error("Could not accept file transfer call '{0}' with remote user '{1}'. See the exception for details.", e, fileTransferCall.CallId, RemoteUserId);
            }
        }

        /// <summary>
        /// This method is async void: the caller cannot await the acceptance, and failures that
        /// AcceptCallAsync catches only appear in the log. The opening message is always formatted
        /// as plain text.
        /// </summary>
        public async void AddIncomingCall(IWrappedInstantMessagingCall instantMessagingCall, string message, string remoteUserDisplayName)
        {
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");
            AssertionHelper.NotNull(message, "message");
            AssertionHelper.NotNull(remoteUserDisplayName, "remoteUserDisplayName");

            IMessageFormatter<string, IMessageContent> inboundTextFormatter = inboundMessageFormatterStrategy.GetFormatter(new ContentType(MediaTypeNames.Text.Plain));

            MessageContent formattedMessageContent = (MessageContent)inboundTextFormatter.Format(message);

            // The provider receives two metadata items for the pending chat: the formatted opening
            // message and the remote display name.
            MessageMetadata messageMetadata = new MessageMetadata(formattedMessageContent);
            ChatDisplayNameMetadata chatDisplayNameMetadata = new ChatDisplayNameMetadata(remoteUserDisplayName);

            // For example, with the local flag false and a call that needs immediate auto-accept,
            // this is true and the call is accepted below. With both false, the call is only added
            // and is left for a later accept or decline.
            bool shouldAcceptCallImmediately = autoAcceptAllIncomingCalls || instantMessagingCall.IsImmediateAutoAcceptNeeded;

            Logger.Verbose("Processing request to add incoming call '{0}' with remote user '{1}' and message metadata '{2}' and display name metadata '{3}'.", instantMessagingCall.CallId, RemoteUserId, formattedMessageContent.Body, remoteUserDisplayName);

            try
            {
                privateConversationAggregateStateProvider.AddIncomingCall(instantMessagingCall, EnumerableUtilities.CreateEnumerable<IIncomingChatMetadata>(messageMetadata, chatDisplayNameMetadata), shouldAcceptCallImmediately);
                // Messages are marked missed only after the provider has added the call. If the
                // provider throws, nothing is marked and no acceptance is attempted.
                privateConversationHistoryManager.SetNewMessagesAsMissed();
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Could not add incoming call '{0}' with remote user '{1}' as the conversation state is not valid. See the exception for details.", e, instantMessagingCall.CallId, RemoteUserId);
                return;
            }

            if (!shouldAcceptCallImmediately)
            {
                return;
            }

            Logger.Verbose("Accepting call '{0}' in instant messaging conversation with '{1}' as {2}.", instantMessagingCall.CallId, RemoteUserId, instantMessagingCall.IsImmediateAutoAcceptNeeded ? "the remote server has instructed that immediate auto-acceptance is required" : "the local policy is to immediately accept all calls");

            await AcceptCallAsync(instantMessagingCall);
        }

        /// <summary>
        /// The provider's boolean decides whether the file transfer is accepted now. According to
        /// the log text, it is true when the conversation already has an established or
        /// establishing call. When false, the call is only stored, to be accepted later with its
        /// conversation.
        /// </summary>
        public async void AddIncomingFileTransferCall(IManagedFileTransferCall fileTransferCall)
        {
            //Check arguments
            AssertionHelper.NotNull(fileTransferCall, "fileTransferCall");

            Logger.Verbose("Handling incoming file transfer call '{0}' in private instant messaging conversation with '{1}' by adding call to internal collection.", fileTransferCall.CallId, RemoteUserId);

            if (privateConversationAggregateStateProvider.AddIncomingCall(fileTransferCall, Enumerable.Empty<IIncomingChatMetadata>()))
            {
                Logger.Verbose("Accepting file transfer call '{0}' in private instant messaging conversation with '{1}' as the conversation already has at least one established/establishing pre-existing call.", fileTransferCall.CallId, RemoteUserId);
                //accept now as we already have at least one call
                await AcceptFileTransferCallAsync(fileTransferCall);
            }
        }

        /// <summary>
        /// Only records the audio call with the provider. Handler registration and any
        /// IncomingCallReceived event come from OnCallAdded when the provider reports the call.
        /// </summary>
        public void AddIncomingAudioCall(string callId, IWrappedAudioCall audioCall, string remoteUserDisplayName)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNull(audioCall, "audioCall");
            AssertionHelper.NotNull(remoteUserDisplayName, "remoteUserDisplayName");

            privateConversationAggregateStateProvider.AddIncomingCall(callId, audioCall, remoteUserDisplayName == null ? Enumerable.Empty<IIncomingChatMetadata>() : new ChatDisplayNameMetadata(remoteUserDisplayName).ToEnumerable<IIncomingChatMetadata>());
        }

        /// <summary>
        /// Typing counts as the local user having seen the chat, so missed flags are cleared before
        /// the notification is queued.
        /// </summary>
        public async void NotifyComposing()
        {
            privateConversationHistoryManager.SetAllMessagesAsNotMissed();

            // The operation is built against the state provider and runs through the shared
            // buffer, in queue order with message sends.
            IAsyncOperation<object> operation = composingStateAsyncOperationFactory.CreateNotifyComposingAsyncOperation(privateConversationAggregateStateProvider);

            try
            {
                await asyncOperationBuffer.EnqueueAsync(operation);
            }
            catch (TaskCanceledException e)
            {
                Logger.Verbose("Ignoring cancellation of operation to notify of composing state in private conversation '{0}'. See the exception for details.", e, RemoteUserId);
            }
        }

        /// <summary>
        /// Unlike NotifyComposing, this leaves the missed state unchanged.
        /// </summary>
        public async void NotifyNotComposing()
        {
            IAsyncOperation<object> operation = composingStateAsyncOperationFactory.CreateNotifyNotComposingAsyncOperation(privateConversationAggregateStateProvider);

            try
            {
                await asyncOperationBuffer.EnqueueAsync(operation);
            }
            catch (TaskCanceledException e)
            {
                Logger.Verbose("Ignoring cancellation of operation to notify of not-composing state in private conversation '{0}'. See the exception for details.", e, RemoteUserId);
            }
        }

        /// <summary>
        /// Reading is tracked only through the history manager. Nothing is sent on any call.
        /// </summary>
        public void NotifyRead()
        {
            privateConversationHistoryManager.SetAllMessagesAsNotMissed();
        }

        /// <summary>
        /// Incoming calls are left alone here, so a pending chat request can still be accepted or
        /// declined. As an async void method, any termination failure is not returned to the
        /// caller.
        /// </summary>
        public async void CloseAllNonIncomingInstantMessagingCalls()
        {
            IEnumerable<IWrappedInstantMessagingCall> allInstantMessagingCalls = privateConversationAggregateStateProvider.GetAllNonIncomingInstantMessagingCalls();

            Logger.Verbose("Closing '{0}' non-incoming instant messaging calls in conversation with remote user '{1}': '{2}'.", allInstantMessagingCalls.Count(), RemoteUserId, string.Join(", ", allInstantMessagingCalls.Select(instantMessagingCall => instantMessagingCall.CallId)));

            await
                Task.WhenAll(
                    allInstantMessagingCalls.Select(instantMessagingCall => instantMessagingCall.TerminateAsync())
                        .ToList());
        }

        public async void CloseAllInstantMessagingCalls()
        {
            // Null entries from the provider are filtered out before logging and termination.
            IEnumerable<IWrappedInstantMessagingCall> allInstantMessagingCalls = privateConversationAggregateStateProvider.GetAllInstantMessagingCalls().Where(call => call != null);

            Logger.Verbose("Closing '{0}' instant messaging calls in conversation with remote user '{1}': '{2}'.", allInstantMessagingCalls.Count(), RemoteUserId, string.Join(", ", allInstantMessagingCalls.Select(instantMessagingCall => instantMessagingCall.CallId)));

            await
                Task.WhenAll(
                    allInstantMessagingCalls.Select(instantMessagingCall => instantMessagingCall.TerminateAsync())
                        .ToList());
        }

        /// <summary>
        /// Returns a Task, unlike the instant messaging closers, so the caller can await the
        /// terminations and observe their failures.
        /// </summary>
        public async Task EndAllAudioCallsAsync()
        {
            var audioCalls = privateConversationAggregateStateProvider.GetAllAudioCalls();

            Logger.Verbose("Ending '{0}' audio calls in conversation with remote user '{1}': '{2}'.", audioCalls.Count(), RemoteUserId, string.Join(", ", audioCalls.Select(call => call.CallId)));

            await Task.WhenAll(audioCalls.Select(c => c.TerminateAsync()).ToList());
        }

        /// <summary>
        /// Hands the provider's escalation candidate to the caller and detaches this instance from
        /// the conversation and each of its calls, so later events on them no longer reach these
        /// handlers. Returns null when the provider has none, and throws once this instance is
        /// disposed.
        /// </summary>
        public IConversation TakeConversationToEscalate()
        {
            disposalFlag.AssertNotDisposed("Cannot take conversation for escalation as this instance has been disposed.");

            IConversation conversation = privateConversationAggregateStateProvider.RemoveConversationToEscalate();
            if (conversation != null)
            {
                foreach (IWrappedCall call in conversation.AllCalls)
                {
                    UnregisterEventHandlers(call);
                }
                UnregisterEventHandlers(conversation.WrappedConversation);
            }

            return conversation;
        }

        /// <summary>
        /// The provider removes the incoming calls for the request before they are declined, so
        /// they are no longer tracked here even if a decline fails. A null result means there is
        /// nothing to decline.
        /// </summary>
        public void DeclineChatRequest(PrivateChatRequestId privateChatRequestId)
        {
            AssertionHelper.NotNull(privateChatRequestId, "privateChatRequestId");

            IEnumerable<IWrappedCall> incomingCalls = privateConversationAggregateStateProvider.PurgeIncomingCallsForDeclining(privateChatRequestId);

            if (incomingCalls == null)
            {
                return;
            }

            foreach (IWrappedCall call in incomingCalls)
            {
                Logger.Verbose("Declining call '{0}' in conversation with remote user '{1}'.", call.CallId, RemoteUserId);

                // Decline failures are logged per call, and the loop continues with the remaining
                // calls.
                try
                {
                    call.Decline();
                }
                catch (InvalidOperationException e)
                {
                    Logger.Verbose("Could not decline call '{0}' in conversation with remote user '{1}' as the call state was not valid. See the exception for details.", e, call.CallId, RemoteUserId);
                    
                }
                catch (WrappedRealTimeException e)
                {
                    Logger.Verbose("Could not decline call '{0}' in conversation with remote user '{1}'. See the exception for details.", e, call.CallId, RemoteUserId);
                }
            }
        }

        /// <summary>
        /// A synchronous cache lookup wrapped in a completed task. Unlike UploadFileAsync, the
        /// metadata carries the cached stream itself, along with the name, the length and a
        /// readable size description.
        /// </summary>
        public Task<FileTransferResponse> DownloadFileAsync(string fileId, string fileName)
        {
            AssertionHelper.NotNullOrEmpty(fileId, "fileId");
            AssertionHelper.NotNullOrEmpty(fileName, "fileName");

            try
            {
                ScopedStream fileBytes = fileTransferCache.Get(fileId);
                Logger.Verbose("Sending file download output for file '{0}' in private conversation '{1}'.", fileName, RemoteUserId);

                // The size comes from the cached stream's length. The same byte count feeds both
                // the length metadata and the description generator.
                long fileSizeBytes = fileBytes.Length;
                string fileSizeDescription = fileSizeDescriptionGenerator.GenerateFileSizeDescription(fileSizeBytes);
                IEnumerable<IFileMetadata> fileMetadata = EnumerableUtilities.CreateEnumerable<IFileMetadata>(new FileNameMetadata(fileName), new FileContentMetadata(fileBytes), new FileContentLengthMetadata(fileSizeBytes), new FileSizeMetadata(fileSizeBytes, fileSizeDescription));

                return Task.FromResult(new FileTransferResponse(new PrivateConversationFileId(fileId, fileName), RemoteUserId, fileMetadata, new AsyncCompletionHandle()));
            }
            catch (FileTransferCacheException e)
            {
                throw new FileTransferException("Failed to download file as the operation to get the file from the transfer cache failed. See the inner exception for details.", e, FileTransferFailureReason.Unknown);
            }
        }

        public async Task<IMessage> SendMessageAsync(IMessageContent messageContent)
        {
            AssertionHelper.NotNull(messageContent, "messageContent");

            // The sent counter rises before any work, so it also counts sends that are later
            // canceled or fail.
            counterBundle.PrivateMessagesSentCounter.Increment();

            try
            {
                privateConversationHistoryManager.SetAllMessagesAsNotMissed();

                // The text send is queued first and awaited last, so uploads for attached files
                // start while the send is still queued or running.
                var sendPrivateMessageTask = asyncOperationBuffer.EnqueueAsync(new SendPrivateInstantMessageAsyncOperation(messageContent, privateConversationAggregateStateProvider, localEndpoint, timestampProvider, orderingIdProvider, outboundMessageGenerationStrategy, localUserIdResolver, uniqueIdProvider, messageContentTransformer));

                // Each uploaded file part starts its own fire-and-forget upload on the file upload
                // buffer. The returned message does not wait for these uploads, and their failures
                // are only logged.
                IEnumerable<UploadedFileMessagePart> uploadedFileMessageParts = GetUploadMessageParts(messageContent);
                if (uploadedFileMessageParts.Any())
                {
                    foreach (var uploadedFileMessagePart in uploadedFileMessageParts)
                    {
                        ProcessFileUploadMessagePart(uploadedFileMessagePart);
                    }
                }

                // Only a message that was actually sent is archived. If the send throws, nothing
                // is archived.
                IMessage message = await sendPrivateMessageTask;
                privateConversationHistoryManager.ArchiveMessage(message);
                return message;
            }
            catch (TaskCanceledException e)
            {
                // A canceled buffer, such as after Dispose, is reported as an
                // InvalidOperationException with the cancellation kept as the inner exception.
                throw new InvalidOperationException("Could not send instant message as the operation has been canceled. See the inner exception for details.", e);
            }
        }

        public async Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(int lines)
        {
            return await privateConversationHistoryManager.GetRecentConversationHistoryAsync(lines);
        }

        /// <summary>
        /// Stores the stream in the file transfer cache and describes it by the file id the cache
        /// assigned, paired with the given name. Used for local uploads, and also by
        /// HandleFileTransferCallEstablished for files received over file transfer calls.
        /// </summary>
        public async Task<FileTransferResponse> UploadFileAsync(string fileName, Stream content)
        {
            AssertionHelper.NotNull(fileName, "fileName");
            AssertionHelper.NotNull(content, "content");
            disposalFlag.AssertNotDisposed("Cannot upload file as this instance has been disposed.");

            try
            {
                FileTransferCacheResult fileTransferCacheResult = await fileTransferCache.SetAsync(content);
                
                Logger.Verbose("Handling completion of caching of file '{0}' in conversation '{1}' with result '{2}' by marshalling file transfer response.", fileName, RemoteUserId, fileTransferCacheResult);

                long fileSizeBytes = fileTransferCacheResult.FileSizeBytes;
                string fileSizeDescription = fileSizeDescriptionGenerator.GenerateFileSizeDescription(fileSizeBytes);
                // Content is not included here, unlike in DownloadFileAsync. Callers fetch it
                // later by the returned file id.
                IEnumerable<IFileMetadata> fileMetadata = EnumerableUtilities.CreateEnumerable<IFileMetadata>(new FileNameMetadata(fileName), new FileContentLengthMetadata(fileSizeBytes), new FileSizeMetadata(fileSizeBytes, fileSizeDescription));
                return new FileTransferResponse(new PrivateConversationFileId(fileTransferCacheResult.FileId, fileName), RemoteUserId, fileMetadata, new AsyncCompletionHandle());
            }
            catch (FileTransferCacheException e)
            {
                throw new FileTransferException("Failed to upload file as the operation to save the file to the transfer cache failed. See the inner exception for details.", e, FileTransferFailureReason.Unknown);
            }
        }

        /// <summary>
        /// The provider creates and tracks the audio call under the caller's id. The initial offer
        /// is then sent to the remote user through that call.
        /// </summary>
        public Task StartCallAsync(string callId, string initialOffer)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(initialOffer, "initialOffer");

            var call = privateConversationAggregateStateProvider.CreateNewAudioCall(callId, localEndpoint);

            return call.StartAsync(RemoteUserId, initialOffer);
        }

        /// <summary>
        /// An unknown id is ignored here, while renegotiate, answer, accept and reject throw for
        /// one. The provider is told about the termination before the call is unhooked and cleaned
        /// up.
        /// </summary>
        public void EndCall(string callId)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");

            IRelayingAudioCall call = privateConversationAggregateStateProvider.GetCall(callId);

            if (call == null)
            {
                return;
            }

            privateConversationAggregateStateProvider.HandleCallTerminated(call);
            CleanUpCall(call);
        }

        /// <summary>
        /// This method and the three after it share the same lookup and throw
        /// InvalidOperationException when the provider has no call for the id.
        /// </summary>
        public Task RenegotiateCallAsync(string callId, string initialOffer)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(initialOffer, "initialOffer");

            IRelayingAudioCall call = privateConversationAggregateStateProvider.GetCall(callId);

            if (call == null)
            {
                throw new InvalidOperationException("Cannot renegotiate the call with ID '" + callId + "' as the call does not exist.");
            }

            return call.RenegotiateAsync(initialOffer);
        }

        public Task SendCallAnswerAsync(string callId, string answer)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(answer, "answer");

            IRelayingAudioCall call = privateConversationAggregateStateProvider.GetCall(callId);

            if (call == null)
            {
                throw new InvalidOperationException("Cannot send answer to the call with ID '" + callId + "' as the call does not exist.");
            }

            return call.SendAnswerAsync(answer);
        }

        public Task AcceptCallAsync(string callId)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");

            IRelayingAudioCall call = privateConversationAggregateStateProvider.GetCall(callId);

            if (call == null)
            {
                throw new InvalidOperationException("Cannot accept call with ID '" + callId + "' as the call does not exist.");
            }

            return call.AcceptAsync();
        }

        public void RejectCall(string callId)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");

            // Held as the base call interface, because only Decline is needed.
            IWrappedCall call = privateConversationAggregateStateProvider.GetCall(callId);

            if (call == null)
            {
                throw new InvalidOperationException("Cannot reject call with ID '" + callId + "' as the call does not exist.");
            }

            call.Decline();
        }

        /// <summary>
        /// Collects uploaded file parts from plain message content and from story content. Any
        /// other content type yields an empty sequence, so SendMessageAsync starts no uploads for
        /// it.
        /// </summary>
        private static IEnumerable<UploadedFileMessagePart> GetUploadMessageParts(IMessageContent content)
        {
            MessageContent messageContent;
            if ((messageContent = content as MessageContent) != null)
            {
                return messageContent.Body.OfType<UploadedFileMessagePart>();
            }

            StoryContent storyContent;
            if ((storyContent = content as StoryContent) != null)
            {
                return storyContent.Body.OfType<UploadedFileMessagePart>();
            }

            return EnumerableUtilities.CreateEnumerable<UploadedFileMessagePart>();
        }

        /// <summary>
        /// Async void, and started from SendMessageAsync without waiting, so the caught failures
        /// end only in a log entry. Only parts whose file id is a PrivateConversationFileId, as
        /// produced by UploadFileAsync, can be sent; others are logged and skipped.
        /// </summary>
        private async void ProcessFileUploadMessagePart(UploadedFileMessagePart uploadedFileMessagePart)
        {
            AssertionHelper.NotNull(uploadedFileMessagePart, "uploadedFileMessagePart");

            try
            {
                var privateConversationFileId = uploadedFileMessagePart?.FileId as PrivateConversationFileId;

                if (privateConversationFileId == null)
                {
                    Logger.Error("Failed to send file {0} in private conversation with {1} due to a cache issue. See inner exception for details.", uploadedFileMessagePart.FileName,
                        privateConversationAggregateStateProvider.RemoteUserId);
                    return;
                }
                // The cached stream and its length go to the upload operation, which queues on the
                // file upload buffer behind earlier uploads.
                var fileBytes = fileTransferCache.Get(privateConversationFileId.FileId);
                try
                {
                    var operation = uploadFileAsyncOperationFactory.Create(localEndpoint, privateConversationAggregateStateProvider, fileBytes,
                        uploadedFileMessagePart.FileName, fileBytes.Length);
                    await fileUploadAsyncOperationBuffer.EnqueueAsync(operation);
                }
                catch (OperationCanceledException e)
                {
                    // Cancellation, such as when Dispose cancels the upload buffer, is logged only
                    // as a warning.
                    Logger.Warn("Failed to send file {0} in private conversation with {1} as the operation was canceled. See inner exception for details.", e,
                        uploadedFileMessagePart.FileName, privateConversationAggregateStateProvider.RemoteUserId);
                }

            }
            catch (FileTransferCacheException e)
            {
                Logger.Error("Failed to send file {0} in private conversation with {1} due to a cache issue. See inner exception for details.", e, uploadedFileMessagePart.FileName,
                    privateConversationAggregateStateProvider.RemoteUserId);
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("Failed to send file {0} in private conversation with {1}. See inner exception for details.", e, uploadedFileMessagePart.FileName,
                    privateConversationAggregateStateProvider.RemoteUserId);
            }
            catch (NotSupportedException e)
            {
                Logger.Error(
                    "Failed to send file {0} in private conversation with {1} because this operation is not supported. See inner exception for details.", e,
                    uploadedFileMessagePart.FileName, privateConversationAggregateStateProvider.RemoteUserId);
            }
        }

        /// <summary>
        /// Success is logged at info level. The listed failure kinds are logged at verbose level
        /// and swallowed, so callers continue with the rest of their accept sequence.
        /// </summary>
        private async Task AcceptCallAsync(IWrappedInstantMessagingCall instantMessagingCall)
        {
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");

            try
            {
                await instantMessagingCall.AcceptAsync();
                Logger.Info("Call with ID '{0}' has been accepted in conversation with remote user '{1}'.", instantMessagingCall.CallId, RemoteUserId);
            }
            catch (InvalidOperationException e)
            {
                Logger.Verbose("Could not accept incoming call '{0}' with remote user '{1}' because the call is in an invalid state. See the exception for details.", e, instantMessagingCall.CallId, RemoteUserId);
            }
            catch (WrappedOperationTimeoutException e)
            {
                Logger.Verbose("Could not accept incoming call '{0}' with remote user '{1}' because the operation timed out. See the exception for details.", e, instantMessagingCall.CallId, RemoteUserId);
            }
            catch (WrappedOperationFailureException e)
            {
                Logger.Verbose("Could not accept incoming call '{0}' with remote user '{1}' because {2}", e, instantMessagingCall.CallId, RemoteUserId, ErrorHelper.GetAcceptCallErrorLogDescription(e));
            }
            catch (WrappedRealTimeException e)
            {
                Logger.Verbose("Could not accept incoming call '{0}' with remote user '{1}'. See the exception for details.", e, instantMessagingCall.CallId, RemoteUserId);
            }
        }

        /// <summary>
        /// Inbound pipeline for one flow message. It ignores blank bodies and lets the file
        /// transfer rejecter claim requests. It then formats by content type, requires
        /// MessageContent, applies the alert transformer and drops empty results. What remains goes
        /// to the provider together with the call it arrived on.
        /// </summary>
        private void OnFlowMessageReceived(object sender, WrappedInstantMessageReceivedEventArgs instantMessageReceivedEventArgs)
        {
            IWrappedInstantMessagingFlow instantMessagingFlow = sender as IWrappedInstantMessagingFlow;

            if (instantMessagingFlow == null)
            {
                return;
            }
            
            IWrappedInstantMessagingCall instantMessagingCall = instantMessagingFlow.Call;
            Logger.Verbose("Handling receipt of message on call '{0}' in conversation with remote user '{1}'.", instantMessagingCall.CallId, RemoteUserId);
            // Counted before any filtering, so ignored blank messages and rejected file transfer
            // requests are counted as received too.
            counterBundle.PrivateMessagesReceivedCounter.Increment();
            string messageAsString = instantMessageReceivedEventArgs.MessageData.GetMessageBodyString();
            if (String.IsNullOrWhiteSpace(messageAsString))
            {
                // The length is written with invariant culture, or as a placeholder when the body
                // string is null.
                Logger.Warn("Ignoring receipt of whitespace message of length '{0}' in conversation with remote user '{1}'.", messageAsString?.Length.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "<none>", RemoteUserId);
                return;
            }

            //Ignore if file transfer request
            if (fileTransferRejecter.TryRejectMessageAsFileTransferRequest(instantMessageReceivedEventArgs.ContentType, instantMessageReceivedEventArgs.TextBody, instantMessagingFlow))
            {
                Logger.Verbose("Ignoring IM message as file transfer request in conversation with remote user '{0}'.", RemoteUserId);
                return;
            }

            //Marshal from client format to internalized format
            Logger.Verbose("Formatting received message body string of length '{0}' in conversation with remote user '{1}'.", messageAsString.Length, RemoteUserId);
            // The formatter is chosen by the message's own content type, unlike AddIncomingCall,
            // which always uses plain text.
            IMessageFormatter<string, IMessageContent> formatter = inboundMessageFormatterStrategy.GetFormatter(instantMessageReceivedEventArgs.ContentType);
            IMessageContent messageContent = formatter.Format(messageAsString);

            MessageContent formattedMessageContent = messageContent as MessageContent;
            // Any other content type the formatter returns is logged as an error and the message
            // is dropped.
            if (formattedMessageContent == null)
            {
                Logger.Error("Ignoring receipt of IM message as the formatted message content type '{0}' was not recognized.", messageContent.GetType());
                return;
            }

            MessageContent transformedMessageContent = messageContentAlertTransformer.TransformMessageContent(instantMessageReceivedEventArgs, formattedMessageContent);
            // A body with no parts after transformation is dropped with a warning.
            if (!transformedMessageContent.Body.Any())
            {
                Logger.Warn("Ignoring receipt of empty message in conversation with remote user '{0}'.", RemoteUserId);
                return;
            }

            privateConversationAggregateStateProvider.HandleMessageReceived(instantMessagingCall, transformedMessageContent);
        }

        /// <summary>
        /// Forwards the flow's composing change, together with the owning call, to
        /// composingStateStrategy. The chat-level event is raised separately, from the provider's
        /// ComposingStateChanged.
        /// </summary>
        private void OnRemoteComposingStateChanged(object sender, WrappedComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            IWrappedInstantMessagingFlow instantMessagingFlow = sender as IWrappedInstantMessagingFlow;

            if (instantMessagingFlow == null)
            {
                return;
            }

            IWrappedInstantMessagingCall instantMessagingCall = instantMessagingFlow.Call;
            composingStateStrategy.HandleRemoteComposingStateChange(instantMessagingCall, composingStateChangedEventArgs.ComposingState);
        }

        /// <summary>
        /// Flow handlers are attached here, when the call asks for its flow to be configured,
        /// rather than when the call is added. UnregisterEventHandlers for the call detaches them
        /// again through its Flow property.
        /// </summary>
        private void OnInstantMessagingFlowConfigurationRequested(object sender, WrappedInstantMessagingFlowConfigurationRequestedEventArgs instantMessagingFlowConfigurationRequestedEventArgs)
        {
            Logger.Verbose("Handling configuration flow request for call '{0}' in conversation with remote user '{1}'.", instantMessagingFlowConfigurationRequestedEventArgs.Flow.Call.CallId, RemoteUserId);
            RegisterEventHandlers(instantMessagingFlowConfigurationRequestedEventArgs.Flow);
        }

        private void OnFlowStateChanged(object sender, WrappedMediaFlowStateChangedEventArgs mediaFlowStateChangedEventArgs)
        {
            // Logging only; flow state changes cause no other action.
            Logger.Verbose("Handling change of flow state from '{0}' to '{1}' in conversation with remote user '{2}'.", mediaFlowStateChangedEventArgs.PreviousState, mediaFlowStateChangedEventArgs.State, RemoteUserId);
        }

        /// <summary>
        /// Async void handler for a call that must be accepted immediately. The provider returns
        /// the call's conversation. Its instant messaging call is accepted first, then all its file
        /// transfer calls concurrently.
        /// </summary>
        private async void OnAutoAcceptNeeded(object sender, WrappedAutoAcceptNeededEventArgs autoAcceptNeededEventArgs)
        {
            //Accept call
            IWrappedInstantMessagingCall instantMessagingCall = sender as IWrappedInstantMessagingCall;

            if (instantMessagingCall == null)
            {
                return;
            }

            Logger.Verbose("Handling notification of required auto-accept for call '{0}' in conversation with remote user '{1}' by removing call from incoming calls collection and accepting the call immediately.", instantMessagingCall.CallId, RemoteUserId);

            IConversation conversation = privateConversationAggregateStateProvider.GetConversationForAutoAccepting(instantMessagingCall);

            await AcceptCallAsync(conversation.WrappedInstantMessagingCall);

            await Task.WhenAll(conversation.ManagedFileTransferCalls.Select(AcceptFileTransferCallAsync));
        }

        private void OnConversationAdded(object sender, PrivateConversationAddedEventArgs privateConversationAddedEventArgs)
        {
            // Handlers on the wrapped conversation are detached again in OnConversationRemoved,
            // TakeConversationToEscalate or OnEscalateToConferenceRequested.
            RegisterEventHandlers(privateConversationAddedEventArgs.Conversation.WrappedConversation);
        }

        private void OnConversationRemoved(object sender, PrivateConversationRemovedEventArgs privateConversationAddedEventArgs)
        {
            CleanUpConversation(privateConversationAddedEventArgs.Conversation.WrappedConversation);
        }

        /// <summary>
        /// Dispatches by call type, testing instant messaging first, then file transfer, then
        /// audio. A call that matches none gets no handlers. The messaging call counter incremented
        /// here is decremented in OnCallStateChanged when such a call terminates.
        /// </summary>
        private void OnCallAdded(object sender, PrivateConversationCallAddedEventArgs privateConversationCallAddedEventArgs)
        {
            IWrappedCall wrappedCall = privateConversationCallAddedEventArgs.Call;

            IWrappedInstantMessagingCall instantMessagingCall;
            IManagedFileTransferCall fileTransferCall;
            IRelayingAudioCall audioCall;
            if ((instantMessagingCall = wrappedCall as IWrappedInstantMessagingCall) != null)
            {
                counterBundle.PrivateMessagingCallsCounter.Increment();
                RegisterEventHandlers(instantMessagingCall);
            }
            else if ((fileTransferCall = wrappedCall as IManagedFileTransferCall) != null)
            {
                // File transfer calls get their own state handler, so the display name publishing
                // and counter updates in OnCallStateChanged do not apply to them.
                RegisterEventHandlers(fileTransferCall);
            }
            else if ((audioCall = wrappedCall as IRelayingAudioCall) != null)
            {
                RegisterEventHandlers(audioCall);

                if (audioCall.State == WrappedCallState.Incoming)
                {
                    EventUtilities.SafeRaise(this, ref IncomingCallReceived, new IncomingCallReceivedEventArgs(audioCall.Id, RemoteUserId, ChatType.Private));
                }
            }
        }

        /// <summary>
        /// Runs only on the receiving side of a transfer. It reports success, downloads the file,
        /// stores it in the cache through UploadFileAsync, reports progress with the stored size,
        /// then raises MessageReceived with a download link message. Status and progress failures
        /// are logged and do not stop it, while a cache failure or cancellation ends it before any
        /// event.
        /// </summary>
        private async void HandleFileTransferCallEstablished(IManagedFileTransferCall fileTransferCall)
        {
            if (!fileTransferCall.IsSender)
            {
                Logger.Verbose("Handling file transfer call state change for call '{0}' in conversation with remote user '{1}' to Established by downloading the file and uploading to the file transfer cache manager.", fileTransferCall.CallId, RemoteUserId);

                try
                {
                    await fileTransferCall.ReportSuccessStatusAsync();
                }
                catch (Exception)
                {
                    Logger.Verbose("Failed to report file transfer status. This does not affect the success of the uploading file operation.");
                }

                FileTransferResponse fileTransferResponse;
                // The downloaded stream is disposed when this block ends, after UploadFileAsync
                // has awaited the cache write.
                using (Stream fileContent = await fileTransferCall.StartFileDownloadAsync())
                {
                    try
                    {
                        fileTransferResponse = await UploadFileAsync(fileTransferCall.FileName, fileContent);
                    }
                    catch (FileTransferException e)
                    {
                        Logger.Error(
                            "Unable to download file on file transfer call '{0}' in conversation with remote user '{1}' as an error occurred. See exception for details.",
                            e, fileTransferCall.CallId, RemoteUserId);
                        return;
                    }
                    catch (TaskCanceledException e)
                    {
                        Logger.Error(
                            "Unable to download file on file transfer call '{0}' in conversation with remote user '{1}' as an error occurred. See exception for details.",
                            e, fileTransferCall.CallId, RemoteUserId);
                        return;
                    }
                }

                try
                {
                    FileSizeMetadata fileSizeMetadata = fileTransferResponse.Metadata.OfType<FileSizeMetadata>().FirstOrDefault();
                    // Progress is reported as the full stored size, or 0 when no size metadata is
                    // present. For example, a 2048-byte file reports 2048.
                    await fileTransferCall.ReportFileProgressAsync(fileSizeMetadata == null ? 0 : (int) fileSizeMetadata.FileSizeBytes);
                }
                catch (Exception e)
                {
                    Logger.Error("Failed to report the file progress. This does not affect the success of the uploading file operation.", e);
                }

                string fileName =
                    fileTransferResponse.Metadata.OfType<FileNameMetadata>().FirstOrDefault()?.Name;
                string fileSizeDescription =
                    fileTransferResponse.Metadata.OfType<FileSizeMetadata>().FirstOrDefault()?
                        .FileSizeDescription;
                var downloadLinkMessagePart = new DownloadLinkMessagePart(fileTransferResponse.FileId,
                    fileName, fileSizeDescription);
                var timestamp = timestampProvider.GetDateTimeOffset();
                // The message id combines the timestamp with fresh values from the ordering,
                // unique id and sequence providers. The same timestamp becomes the message's UTC
                // time.
                var instantMessageId = new InstantMessageId(timestamp, orderingIdProvider.GetNextOrderingId(),
                    uniqueIdProvider.GetNewUniqueId(), messageSequenceIdProvider.GetNextSequenceId());
                var messageContent =
                    new MessageContent(
                        downloadLinkMessagePart.ToEnumerable<DownloadLinkMessagePart>(), false);
                // The message is attributed to the remote user, since the file came from them.
                var message = new Message(instantMessageId, RemoteUserId, messageContent,
                    timestamp.UtcDateTime);
                var messageReceivedEventArgs =
                    new MessageReceivedEventArgs(fileTransferResponse.ChatId, message);
                Logger.Verbose("Raising message received event in private conversation with '{0}'.",
                    privateConversationAggregateStateProvider.RemoteUserId);
                // Raised directly rather than through the state provider, so OnMessageReceived and
                // its archiving are not involved for this message.
                EventUtilities.SafeRaise(this, ref MessageReceived, messageReceivedEventArgs);
            }
        }

        /// <summary>
        /// Established starts the receive path without waiting for it. Terminated tells the
        /// provider and then cleans up the call. Other states, and senders that are not file
        /// transfer calls, are ignored.
        /// </summary>
        private void OnFileTransferCallStateChanged(object sender, WrappedCallStateChangedEventArgs callStateChangedEventArgs)
        {
            var fileTransferCall = sender as IManagedFileTransferCall;
            if (fileTransferCall != null)
            {
                if (callStateChangedEventArgs.State == WrappedCallState.Established)
                {
                    HandleFileTransferCallEstablished(fileTransferCall);
                }
                else if (callStateChangedEventArgs.State == WrappedCallState.Terminated)
                {
                    try
                    {
                        privateConversationAggregateStateProvider.HandleCallTerminated(fileTransferCall);
                        CleanUpCall(fileTransferCall);
                    }
                    catch (ObjectDisposedException e)
                    {
                        // A call that is already disposed during termination handling is logged as
                        // an error and not rethrown.
                        Logger.Error(
                            "Failed to terminate and clean-up the file transfer call in instant messaging conversation '{0}' as the call has already been disposed. See the exception for details.",
                            e, RemoteUserId);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by instant messaging and audio calls, and the cast throws if the sender is not an
        /// IWrappedCall. A move from Idle to Establishing marks a new call and is ignored.
        /// Established publishes the remote participant's display name. Terminated decrements the
        /// messaging counter, tells the provider and cleans up the call.
        /// </summary>
        private void OnCallStateChanged(object sender, WrappedCallStateChangedEventArgs callStateChangedEventArgs)
        {
            IWrappedCall call = (IWrappedCall)sender;

            WrappedCallState transitionedToState = callStateChangedEventArgs.State;
            WrappedCallState transitionedFromState = callStateChangedEventArgs.PreviousState;

            if (transitionedToState == WrappedCallState.Establishing && transitionedFromState == WrappedCallState.Idle)
            {
                Logger.Verbose("Handling call state change for new call in conversation with remote user '{0}' from '{1}' to '{2}' with reason '{3}' by taking no action.", RemoteUserId, callStateChangedEventArgs.PreviousState, callStateChangedEventArgs.State, callStateChangedEventArgs.TransitionReason);

                return;
            }

            if (callStateChangedEventArgs.State == WrappedCallState.Established)
            {
                string remoteUserDisplayName = call.RemoteEndpoint.RemoteParticipant.DisplayName;
                Logger.Verbose("Handling call state change for call '{0}' in conversation with remote user '{1}' from '{2}' to '{3}' with reason '{4}' by publishing remote participant display name as '{5}'.", call.CallId, RemoteUserId, callStateChangedEventArgs.PreviousState, callStateChangedEventArgs.State, callStateChangedEventArgs.TransitionReason, remoteUserDisplayName ?? "<none>");
                remoteUserDisplayNamePublisher.DisplayName = remoteUserDisplayName;

            }
            else if (callStateChangedEventArgs.State == WrappedCallState.Terminated)
            {
                Logger.Verbose("Handling call state change for call '{0}' in conversation with remote user '{1}' from '{2}' to '{3}' with reason '{4}' by decrementing counters and marking call as terminated.", call.CallId, RemoteUserId, callStateChangedEventArgs.PreviousState, callStateChangedEventArgs.State, callStateChangedEventArgs.TransitionReason);

                // Only instant messaging calls were counted in OnCallAdded, so only they are
                // uncounted here.
                if (call is IWrappedInstantMessagingCall)
                {
                    counterBundle.PrivateMessagingCallsCounter.Decrement();
                }

                try
                {
                    privateConversationAggregateStateProvider.HandleCallTerminated(call);
                }
                catch (ObjectDisposedException e)
                {
                    //Ignore we are cleaning up the conversation aggregate object state
                    Logger.Verbose("Ignoring disposal of underling conversation state provider during termination of call '{0}'. See the exception for details.", e, call.CallId);
                }

                CleanUpCall(call);
            }
            else
            {
                Logger.Verbose("Handling call state change for call '{0}' in conversation with remote user '{1}' from '{2}' to '{3}' with reason '{4}' by taking no action.", call.CallId, RemoteUserId, callStateChangedEventArgs.PreviousState, callStateChangedEventArgs.State, callStateChangedEventArgs.TransitionReason);
            }
        }

        /// <summary>
        /// Relays the provider's event unchanged, with this instance as sender.
        /// </summary>
        private void OnComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            Logger.Verbose("Raising remote composing state changed event in conversation '{0}' with new composing state '{1}'.", RemoteUserId, composingStateChangedEventArgs.IsComposing);

            EventUtilities.SafeRaise(this, ref RemoteComposingStateChanged, composingStateChangedEventArgs);
        }

        /// <summary>
        /// Relays the provider's event unchanged, with this instance as sender.
        /// </summary>
        private void OnIncomingChatStateChanged(object sender, IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs)
        {
            Logger.Verbose("Raising incoming chat state changed event in conversation '{0}' with new incoming state '{1}'.", RemoteUserId, incomingChatStateChangedEventArgs.NewChatState);

            EventUtilities.SafeRaise(this, ref IncomingChatStateChanged, incomingChatStateChangedEventArgs);
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            // Archived before the event is raised, so handlers see a message that is already in
            // history.
            privateConversationHistoryManager.ArchiveMessage(messageReceivedEventArgs.Message);

            Logger.Verbose("Raising message received event in conversation '{0}' with new message '{1}'.", RemoteUserId, messageReceivedEventArgs.Message);

            EventUtilities.SafeRaise(this, ref MessageReceived, messageReceivedEventArgs);
        }

        /// <summary>
        /// Publishes only updates for the remote user, matched by URI ignoring case, that carry a
        /// non-empty display name. Changes for any other participant, or empty names, are ignored.
        /// </summary>
        private void OnParticipantPropertiesChanged(object sender, WrappedParticipantPropertiesChangedEventArgs participantPropertiesChangedEventArgs)
        {
            string remoteUserId = participantPropertiesChangedEventArgs.ConversationParticipant.Uri;
            string remoteUserDisplayName = participantPropertiesChangedEventArgs.ConversationParticipant.DisplayName;

            if (!RemoteUserId.Equals(remoteUserId, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(remoteUserDisplayName))
            {
                return;
            }

            Logger.Verbose("Publishing remote user display name '{0}' in conversation '{1}' as the remote participant properties have changed.", remoteUserDisplayName, RemoteUserId);
            remoteUserDisplayNamePublisher.DisplayName = remoteUserDisplayName;
        }

        /// <summary>
        /// The conversation's first call is the one escalated; if there is none, nothing happens.
        /// The provider handles the escalation first, and if it is already disposed, escalation is
        /// abandoned without an event. Otherwise this instance detaches from the conversation and
        /// that call before raising MultipartyChatEscalationRequested with the wrapped
        /// conversation.
        /// </summary>
        private void OnEscalateToConferenceRequested(object sender, WrappedEscalateToConferenceRequestedEventArgs escalateToConferenceRequestedEventArgs)
        {
            //Get conversation - guaranteed to be the sender
            IWrappedConversation wrappedConversation = sender as IWrappedConversation;

            if (wrappedConversation == null)
            {
                return;
            }

            //Take the call
            IWrappedInstantMessagingCall callToEscalate = wrappedConversation.Calls.FirstOrDefault();

            if (callToEscalate == null)
            {
                return;
            }

            Logger.Verbose("Handling escalation of call '{0}' in UCMA conversation '{1}' with remote user '{2}' by removing call from internal collections and propagating escalation request.", callToEscalate.CallId, wrappedConversation.Id, RemoteUserId);

            try
            {
                privateConversationAggregateStateProvider.HandleConversationEscalated(wrappedConversation);
            }
            catch (ObjectDisposedException e)
            {
                Logger.Verbose("Abandoning handling escalation of call '{0}' as the conversation state provider has been disposed. See the exception for details.", e, callToEscalate.CallId);
                return;
            }

            UnregisterEventHandlers(wrappedConversation);
            UnregisterEventHandlers(callToEscalate);

            EventUtilities.SafeRaise(this, ref MultipartyChatEscalationRequested, new MultipartyChatEscalationRequestedEventArgs(wrappedConversation, RemoteUserId));
        }

        /// <summary>
        /// Each Register overload in this group has an Unregister counterpart that removes the same
        /// handlers, so the two must change together.
        /// </summary>
        private void RegisterEventHandlers(IWrappedInstantMessagingCall instantMessagingCall)
        {
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");

            instantMessagingCall.AutoAcceptNeeded += OnAutoAcceptNeeded;
            instantMessagingCall.StateChanged += OnCallStateChanged;
            instantMessagingCall.InstantMessagingFlowConfigurationRequested += OnInstantMessagingFlowConfigurationRequested;
        }

        /// <summary>
        /// Audio calls share OnCallStateChanged with instant messaging calls and add three relays,
        /// for offers, answers and call endings.
        /// </summary>
        private void RegisterEventHandlers(IRelayingAudioCall audioCall)
        {
            AssertionHelper.NotNull(audioCall, "audioCall");

            audioCall.CallOfferReceived += OnCallOfferReceived;
            audioCall.CallAnswerReceived += OnCallAnswerReceived;
            audioCall.CallEnded += OnCallEnded;
            audioCall.StateChanged += OnCallStateChanged;
        }

        private void RegisterEventHandlers(IWrappedConversation conversation)
        {
            AssertionHelper.NotNull(conversation, "conversation");

            conversation.ParticipantPropertiesChanged += OnParticipantPropertiesChanged;
            conversation.EscalateToConferenceRequested += OnEscalateToConferenceRequested;
        }

        private void RegisterEventHandlers(IManagedFileTransferCall fileTransferCall)
        {
            AssertionHelper.NotNull(fileTransferCall, "fileTransferCall");

            fileTransferCall.StateChanged += OnFileTransferCallStateChanged;
        }

        private void UnregisterEventHandlers(IManagedFileTransferCall fileTransferCall)
        {
            AssertionHelper.NotNull(fileTransferCall, "fileTransferCall");

            fileTransferCall.StateChanged -= OnFileTransferCallStateChanged;
        }

        private void UnregisterEventHandlers(IRelayingAudioCall audioCall)
        {
            AssertionHelper.NotNull(audioCall, "audioCall");

            audioCall.CallOfferReceived -= OnCallOfferReceived;
            audioCall.CallAnswerReceived -= OnCallAnswerReceived;
            audioCall.CallEnded -= OnCallEnded;
            audioCall.StateChanged -= OnCallStateChanged;
        }

        private void RegisterEventHandlers(IWrappedInstantMessagingFlow instantMessagingFlow)
        {
            AssertionHelper.NotNull(instantMessagingFlow, "instantMessagingFlow");

            instantMessagingFlow.RemoteComposingStateChanged += OnRemoteComposingStateChanged;
            instantMessagingFlow.StateChanged += OnFlowStateChanged;
            instantMessagingFlow.MessageReceived += OnFlowMessageReceived;
        }

        /// <summary>
        /// Also detaches the flow handlers when a flow exists, since those were attached separately
        /// when the flow was configured.
        /// </summary>
        private void UnregisterEventHandlers(IWrappedInstantMessagingCall instantMessagingCall)
        {
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");

            instantMessagingCall.AutoAcceptNeeded -= OnAutoAcceptNeeded;
            instantMessagingCall.StateChanged -= OnCallStateChanged;
            instantMessagingCall.InstantMessagingFlowConfigurationRequested -= OnInstantMessagingFlowConfigurationRequested;

            if (instantMessagingCall.Flow != null)
            {
                UnregisterEventHandlers(instantMessagingCall.Flow);
            }
        }

        private void UnregisterEventHandlers(IWrappedConversation conversation)
        {
            AssertionHelper.NotNull(conversation, "conversation");

            conversation.ParticipantPropertiesChanged -= OnParticipantPropertiesChanged;
            conversation.EscalateToConferenceRequested -= OnEscalateToConferenceRequested;
        }

        private void UnregisterEventHandlers(IWrappedInstantMessagingFlow instantMessagingFlow)
        {
            AssertionHelper.NotNull(instantMessagingFlow, "instantMessagingFlow");

            instantMessagingFlow.RemoteComposingStateChanged -= OnRemoteComposingStateChanged;
            instantMessagingFlow.StateChanged -= OnFlowStateChanged;
            instantMessagingFlow.MessageReceived -= OnFlowMessageReceived;
        }

        /// <summary>
        /// Uses the same type order as OnCallAdded, so each call is unhooked from exactly the
        /// handlers it was given.
        /// </summary>
        private void UnregisterEventHandlers(IWrappedCall wrappedCall)
        {
            AssertionHelper.NotNull(wrappedCall, "wrappedCall");

            IWrappedInstantMessagingCall instantMessagingCall;
            IManagedFileTransferCall fileTransferCall;
            IRelayingAudioCall audioCall;
            if ((instantMessagingCall = wrappedCall as IWrappedInstantMessagingCall) != null)
            {
                UnregisterEventHandlers(instantMessagingCall);
            }
            else if ((fileTransferCall = wrappedCall as IManagedFileTransferCall) != null)
            {
                UnregisterEventHandlers(fileTransferCall);
            }
            else if ((audioCall = wrappedCall as IRelayingAudioCall) != null)
            {
                UnregisterEventHandlers(audioCall);
            }
        }

        /// <summary>
        /// Async void. Detaches this instance's handlers first, then has the call drop its own.
        /// Disposable calls are disposed. Other calls are terminated unless they are already
        /// terminating or terminated, and callers do not wait for that termination.
        /// </summary>
        private async void CleanUpCall(IWrappedCall wrappedCall)
        {
            AssertionHelper.NotNull(wrappedCall, "wrappedCall");

            //Unregister event handlers
            UnregisterEventHandlers(wrappedCall);

            wrappedCall.UnregisterEventHandlers();

            IDisposable disposableCall;
            if ((disposableCall = wrappedCall as IDisposable) != null)
            {
                disposableCall.Dispose();
            }
            else if (wrappedCall.State != WrappedCallState.Terminating && wrappedCall.State != WrappedCallState.Terminated)
            {
                //Attempt to terminate the call
                await wrappedCall.TerminateAsync();
            }
        }

        /// <summary>
        /// Conversations are only unhooked here; nothing disposes or terminates them.
        /// </summary>
        private void CleanUpConversation(IWrappedConversation wrappedConversation)
        {
            AssertionHelper.NotNull(wrappedConversation, "wrappedConversation");

            //Unregister conversation-level event handlers
            UnregisterEventHandlers(wrappedConversation);

            wrappedConversation.UnregisterEventHandlers();
        }

        /// <summary>
        /// This handler and the two after it forward the audio call's event arguments unchanged,
        /// with this instance as sender.
        /// </summary>
        private void OnCallOfferReceived(object sender, CallOfferReceivedEventArgs callOfferReceivedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref CallOfferReceived, callOfferReceivedEventArgs);
        }

        private void OnCallAnswerReceived(object sender, CallAnswerReceivedEventArgs callAnswerReceivedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref CallAnswerReceived, callAnswerReceivedEventArgs);
        }

        private void OnCallEnded(object sender, CallEndedEventArgs callEndedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref CallEnded, callEndedEventArgs);
        }

        #endregion
    }
}
