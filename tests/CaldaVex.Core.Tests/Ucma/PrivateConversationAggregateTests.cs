using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Tests.FrontEnd;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Conversations;
using CaldaVex.Core.Ucma.Conversations.Archiving;
using CaldaVex.Core.Ucma.Conversations.Private;
using CaldaVex.Core.Ucma.FileTransfer;
using CaldaVex.Core.Ucma.FileTransfer.Xml;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// A private conversation aggregate as the connector factory builds it, over wrapper doubles
    /// of the local endpoint, conversation, call and flow.
    /// </summary>
    public class PrivateConversationAggregateTests
    {
        private sealed class Formatter<TIn, TOut> : IMessageFormatter<TIn, TOut>
        {
            private readonly Func<TIn, TOut> format;
            public Formatter(Func<TIn, TOut> format) => this.format = format;
            public TOut Format(TIn message) => format(message);
        }

        private sealed class FakeFlow : IWrappedInstantMessagingFlow
        {
            public readonly List<IWrappedOutboundInstantMessage> Sent = new List<IWrappedOutboundInstantMessage>();
            public event EventHandler<WrappedMediaFlowStateChangedEventArgs> StateChanged;
            public event EventHandler<WrappedInstantMessageReceivedEventArgs> MessageReceived;
            public event EventHandler<WrappedComposingStateChangedEventArgs> RemoteComposingStateChanged;
            public IWrappedInstantMessagingCall Call { get; set; }
            public WrappedMediaFlowState State { get; private set; } = WrappedMediaFlowState.Idle;
            public WrappedComposingState LocalComposingState { get; set; }
            public WrappedInstantMessagingMediaCapabilities SupportedRemoteMediaCapabilities => new WrappedInstantMessagingMediaCapabilities(WrappedInstantMessagingFormat.PlainText);

            public void Activate()
            {
                State = WrappedMediaFlowState.Active;
                StateChanged?.Invoke(this, new WrappedMediaFlowStateChangedEventArgs(WrappedMediaFlowState.Active, WrappedMediaFlowState.Idle));
            }

            public void Receive(string text) =>
                MessageReceived?.Invoke(this, new WrappedInstantMessageReceivedEventArgs(null, text, new ContentType("text/plain"), new SipRequestData(text)));

            public Task SendMessageAsync(IWrappedOutboundInstantMessage outboundInstantMessage)
            {
                Sent.Add(outboundInstantMessage);
                return Task.CompletedTask;
            }

            public Task SendMessageAsync(ContentType contentType, byte[] body) => Task.CompletedTask;
            public void UnregisterEventHandlers() { }
        }

        private sealed class SipRequestData : IWrappedSipRequestData
        {
            private readonly string body;
            public SipRequestData(string body) => this.body = body;
            public string GetMessageBodyString() => body;
            public IEnumerable<string> GetMessageSignalingHeaders() => Enumerable.Empty<string>();
        }

        private sealed class RemoteParticipantEndpoint : IWrappedParticipantEndpoint, IWrappedConversationParticipant
        {
            public IWrappedConversationParticipant RemoteParticipant => this;
            public IEnumerable<string> ActiveMediaTypes => new[] { "InstantMessaging" };
            public string Uri => "sip:bob@example.test";
            public string DisplayName => "Bob";
            public IEnumerable<IWrappedParticipantEndpoint> GetParticipantEndpoints() => new[] { this };
        }

        private sealed class FakeCall : IWrappedInstantMessagingCall
        {
            public readonly FakeFlow InnerFlow = new FakeFlow();
            public WrappedToastMessage Toast;
            public string Destination;

            public FakeCall(IWrappedConversation conversation)
            {
                Conversation = conversation;
                InnerFlow.Call = this;
            }

            public event EventHandler<WrappedCallStateChangedEventArgs> StateChanged;
            public event EventHandler<WrappedInstantMessagingFlowConfigurationRequestedEventArgs> InstantMessagingFlowConfigurationRequested;
            public event EventHandler<WrappedAutoAcceptNeededEventArgs> AutoAcceptNeeded;
            public IWrappedConversation Conversation { get; }
            public string CallId => "call-1";
            public IWrappedParticipantEndpoint RemoteEndpoint { get; } = new RemoteParticipantEndpoint();
            public WrappedCallState State { get; private set; } = WrappedCallState.Idle;
            public IWrappedInstantMessagingFlow Flow { get; private set; }
            public bool IsImmediateAutoAcceptNeeded => false;
            public string UserAgent => "test";

            public Task EstablishAsync() => EstablishAsync(null, null);

            public Task EstablishAsync(string destinationUri, WrappedToastMessage toastMessage)
            {
                Destination = destinationUri;
                Toast = toastMessage;
                Flow = InnerFlow;
                InstantMessagingFlowConfigurationRequested?.Invoke(this, new WrappedInstantMessagingFlowConfigurationRequestedEventArgs(InnerFlow));
                State = WrappedCallState.Established;
                StateChanged?.Invoke(this, new WrappedCallStateChangedEventArgs(WrappedCallState.Established, WrappedCallState.Establishing, WrappedCallStateTransitionReason.None));
                InnerFlow.Activate();
                return Task.CompletedTask;
            }

            public Task AcceptAsync() => Task.CompletedTask;
            public void Decline() { }
            public void Decline(int responseCode) { }
            public Task TerminateAsync() => Task.CompletedTask;
            public void UnregisterEventHandlers() { }
        }

        private sealed class FakeConversation : IWrappedConversation
        {
            public FakeCall Call;
            public FakeConversation(string id) => Id = id;

            public event EventHandler<WrappedStateChangedEventArgs<WrappedConversationState>> StateChanged;
            public event EventHandler<WrappedInviteParticipantUpdateEventArgs> InviteRemoteParticipantUpdate;
            public event EventHandler<WrappedParticipantPropertiesChangedEventArgs> ParticipantPropertiesChanged;
            public event EventHandler<WrappedEscalateToConferenceRequestedEventArgs> EscalateToConferenceRequested;
            public event EventHandler<WrappedParticipantAttendanceChangedEventArgs> RemoteParticipantAttendanceChanged;
            public event EventHandler<WrappedLobbyParticipantAttendanceChangedEventArgs> LobbyParticipantAttendanceChanged;
            public IWrappedConferenceSession ConferenceSession => null;
            public IEnumerable<IWrappedInstantMessagingCall> Calls => Call == null ? Enumerable.Empty<IWrappedInstantMessagingCall>() : new[] { Call };
            public string Id { get; }
            public string Subject => string.Empty;
            public string Priority { get; private set; } = WrappedConversationPriorities.Normal;
            public WrappedConversationState State => WrappedConversationState.Established;
            public IWrappedConversationParticipant LocalParticipant => null;
            public IEnumerable<IWrappedConversationParticipant> RemoteParticipants => Enumerable.Empty<IWrappedConversationParticipant>();
            public IWrappedInstantMessagingCall CreateInstantMessagingCall() => Call = new FakeCall(this);
            public IWrappedFileTransferCall CreateFileTransferCall() => throw new NotSupportedException();
            public IWrappedAudioCall CreateAudioCall() => throw new NotSupportedException();
            public IWrappedConferenceInvitation CreateConferenceInvitation() => throw new NotSupportedException();
            public Task EscalateToConferenceAsync() => Task.CompletedTask;
            public Task TerminateAsync() => Task.CompletedTask;
            public Task InviteRemoteParticipantsAsync(IEnumerable<string> destinationUris, string message) => Task.CompletedTask;

            public Task UpdatePropertiesAsync(WrappedConversationProperties wrappedConversationProperties)
            {
                Priority = wrappedConversationProperties.Priority;
                return Task.CompletedTask;
            }

            public void UnregisterEventHandlers() { }
        }

        private readonly FakeLocalEndpoint endpoint = new FakeLocalEndpoint();
        private readonly List<FakeConversation> conversations = new List<FakeConversation>();
        private readonly IPrivateConversationAggregate aggregate;

        public PrivateConversationAggregateTests()
        {
            endpoint.ConversationFactory = (subject, id) =>
            {
                var conversation = new FakeConversation(id);
                conversations.Add(conversation);
                return conversation;
            };

            var counters = new PerformanceCounterBundle();
            var timestampProvider = TimestampProvider.Instance;
            var toText = new Formatter<IMessageContent, string>(content => string.Concat(((MessageContent)content).Body.OfType<PlainTextMessagePart>().Select(part => part.Text)));
            var fromText = new Formatter<string, IMessageContent>(text => new MessageContent(new IMessagePart[] { new PlainTextMessagePart(text) }, false));
            var localUserIdResolver = new LocalUserIdResolver { UserId = "sip:me@example.test" };
            var monitor = new OperationMonitor(new TimedOperationScopeFactory(new StopwatchFactory()), counters.LastConversationHistoryLoadTimeMillisecondsCounter,
                counters.AverageConversationHistoryLoadTimeMillisecondsCounter, counters.AverageConversationHistoryLoadTimeMillisecondsBaseCounter,
                counters.ConversationHistoryLoadOperationsCounter, counters.FailedConversationHistoryLoadOperationsCounter);

            var factory = new PrivateInstantMessagingConversationFactory(
                timestampProvider, counters, false,
                new AsynchronousScheduledTaskQueuePolicy(false, (exception, task) => { }, new EmptyExecutionContext()),
                new ComposingStateStrategyFactory(counters),
                new InboundMessageFormatterStrategy(fromText, fromText, fromText, fromText),
                new SingleContentOutboundMessageGenerationStrategy(toText, toText, toText, toText),
                localUserIdResolver,
                new PrivateConversationHistoryManagerFactory(new DisabledPrivateConversationHistoryLoaderFactory(), new DisabledPrivateConversationArchiverFactory(),
                    new DisabledConversationArchiverTrashCan(), monitor, counters),
                new ConversationIdUtilities(new ConversationIndexUtilities(timestampProvider)),
                new ComposingStateAsyncOperationFactory(counters),
                new FileSizeDescriptionGenerator(),
                new ConditionalMessageContentTransformer(Enumerable.Empty<IMessagePartConverter<IMessagePart, IMessagePart>>()),
                new UploadFileAsyncOperationFactory(new GuidUniqueIdProvider()),
                new ManagedFileTransferCallFactory(new FileTransferMessageParser(new QuotedPrintableHelper()), new FileTransferMessageSerializer()),
                new RelayingAudioCallFactory(),
                new MessageContentAlertTransformer());

            aggregate = factory.CreateInstantMessagingConversation("sip:bob@example.test", endpoint, DisabledFileTransferCacheProvider.Instance.CreateFileTransferCache());
        }

        private static async Task<T> WithinSeconds<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            return await task;
        }

        private static MessageContent Text(string text) => new MessageContent(new IMessagePart[] { new PlainTextMessagePart(text) }, false);

        [Fact]
        public async Task SendingEstablishesACallToTheRemoteUserAndSendsOnItsFlow()
        {
            IMessage sent = await WithinSeconds(aggregate.SendMessageAsync(Text("hello")));

            var call = conversations.Single().Call;
            Assert.Equal("sip:bob@example.test", call.Destination);
            Assert.Equal("hello", call.Toast.Message);
            Assert.Single(call.InnerFlow.Sent);
            Assert.Equal("sip:me@example.test", sent.SenderId);
        }

        [Fact]
        public async Task ReplyOnTheSameFlowIsRaisedFromTheRemoteUserAndLaterSendsReuseTheCall()
        {
            await WithinSeconds(aggregate.SendMessageAsync(Text("hello")));
            var received = new TaskCompletionSource<MessageReceivedEventArgs>();
            aggregate.MessageReceived += (sender, args) => received.TrySetResult(args);

            conversations.Single().Call.InnerFlow.Receive("hi there");
            var args2 = await WithinSeconds(received.Task);
            await WithinSeconds(aggregate.SendMessageAsync(Text("again")));

            Assert.Equal("sip:bob@example.test", args2.Message.SenderId);
            Assert.Equal("hi there", ((MessageContent)args2.Message.Content).Body.OfType<PlainTextMessagePart>().Single().Text);
            Assert.Single(conversations);
            Assert.Equal(2, conversations.Single().Call.InnerFlow.Sent.Count);
        }

        [Fact]
        public async Task RequestLeftOverFromAnAcceptedConversationIsAcceptedWithoutAnError()
        {
            var requests = new List<PrivateChatRequestId>();
            var bothRequested = new TaskCompletionSource<bool>();
            aggregate.IncomingChatStateChanged += (sender, args) =>
            {
                if (args.NewChatState == IncomingChatState.Incoming)
                {
                    requests.Add((PrivateChatRequestId)args.Request);
                    if (requests.Count == 2)
                    {
                        bothRequested.TrySetResult(true);
                    }
                }
            };
            var conversation = new FakeConversation("incoming-1");
            var fileTransferCall = AutoDouble.Create<IManagedFileTransferCall>(new List<string>(), new Dictionary<string, Func<object[], object>>
            {
                ["get_Conversation"] = args => conversation,
                ["get_CallId"] = args => "transfer-1",
                ["get_State"] = args => WrappedCallState.Incoming
            });

            aggregate.AddIncomingFileTransferCall(fileTransferCall);
            aggregate.AddIncomingCall(conversation.Call = new FakeCall(conversation), "hello", "Bob");
            await WithinSeconds(bothRequested.Task);
            await aggregate.AcceptChatRequestAsync(requests[0]);

            await aggregate.AcceptChatRequestAsync(requests[1]);
        }
    }
}
