using System;
using System.Linq;
using System.Net.Mime;
using System.Text;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Identity;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using Microsoft.Rtc.StandIn;
using Xunit;
using GroupChatEndpoint = CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.IUnwrappableGroupChatEndpoint<Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpoint>;
using UserEndpoint = CaldaVex.Core.Ucma.Wrappers.Collaboration.IUnwrappableLocalEndpoint<Microsoft.Rtc.Collaboration.LocalEndpoint, CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.IUnwrappableGroupChatEndpoint<Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpoint>>;

namespace CaldaVex.Core.Tests.Ucma50
{
    /// <summary>
    /// The UCMA 5.0 adapter's wrappers on the in-process UCMA stand-in: two users signed in through one platform.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class UcmaStandInTests
    {
        private const string Alice = "sip:alice@contoso.test";
        private const string Bob = "sip:bob@contoso.test";

        private readonly StandInServer server = StandInServer.Reset();

        [Fact]
        public async Task InstantMessageSentByOneEndpointArrivesAtTheOther()
        {
            var (_, alice, bob) = await SignInAsync();
            var received = new TaskCompletionSource<WrappedInstantMessageReceivedEventArgs>();
            bob.RegisterForIncomingCall((WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall> incoming) =>
            {
                incoming.Call.InstantMessagingFlowConfigurationRequested += (s, e) => e.Flow.MessageReceived += (s2, m) => received.TrySetResult(m);
                incoming.Call.AcceptAsync();
            });

            IWrappedInstantMessagingCall call = alice.CreateConversation("lunch", null).CreateInstantMessagingCall();
            await WithinTimeout(call.EstablishAsync(Bob, new WrappedToastMessage("hi")));
            await WithinTimeout(call.Flow.SendMessageAsync(new ContentType("text/plain; charset=utf-8"), Encoding.UTF8.GetBytes("hello bob")));

            Assert.Equal("hello bob", (await WithinTimeout(received.Task)).TextBody);
        }

        /// <summary>
        /// A multipart/alternative message lists its parts from plainest to richest, so the receiver prefers the rich one.
        /// </summary>
        [Fact]
        public async Task MultipartInstantMessageListsThePlainPartBeforeTheRichPart()
        {
            var (_, alice, bob) = await SignInAsync();
            var received = new TaskCompletionSource<WrappedInstantMessageReceivedEventArgs>();
            bob.RegisterForIncomingCall((WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall> incoming) =>
            {
                incoming.Call.InstantMessagingFlowConfigurationRequested += (s, e) => e.Flow.MessageReceived += (s2, m) => received.TrySetResult(m);
                incoming.Call.AcceptAsync();
            });

            IWrappedInstantMessagingCall call = alice.CreateConversation("lunch", null).CreateInstantMessagingCall();
            await WithinTimeout(call.EstablishAsync(Bob, new WrappedToastMessage("hi")));
            await WithinTimeout(call.Flow.SendMessageAsync(new WrappedMultipartOutboundInstantMessage(Encoding.UTF8.GetBytes("hello bob"), Encoding.UTF8.GetBytes("{\\rtf1 hello \\b bob\\b0}"), new byte[0])));

            string body = (await WithinTimeout(received.Task)).TextBody;
            Assert.True(body.IndexOf("Content-Type: text/plain", StringComparison.Ordinal) < body.IndexOf("Content-Type: text/rtf", StringComparison.Ordinal), body);
        }

        [Fact]
        public async Task InstantMessageCallToAUserWhoIsNotSignedInFailsAsTemporarilyUnavailable()
        {
            var (_, alice, _) = await SignInAsync();
            IWrappedInstantMessagingCall call = alice.CreateConversation("lunch", null).CreateInstantMessagingCall();

            var failure = await Assert.ThrowsAsync<WrappedFailureResponseException>(() => WithinTimeout(call.EstablishAsync("sip:carol@contoso.test", new WrappedToastMessage("hi"))));

            Assert.Equal(WrappedSipErrorCode.TemporarilyUnavailable, failure.SipResponseData.ResponseCode);
        }

        [Fact]
        public async Task PresencePublishedByOneEndpointReachesTheOthersSubscription()
        {
            var (_, alice, bob) = await SignInAsync();
            var busy = new TaskCompletionSource<bool>();
            IWrappedRemotePresenceView view = alice.CreateRemotePresenceView();
            view.PresenceNotificationReceived += (s, e) =>
            {
                if (e.Notifications.Any(n => n.AggregatedPresenceState?.Availability == WrappedPresenceAvailability.Busy))
                {
                    busy.TrySetResult(true);
                }
            };
            view.StartSubscribingToPresentities(new[] { new WrappedRemotePresentitySubscriptionTarget(new WrappedRealTimeAddress(Bob)) });

            await WithinTimeout(bob.PresenceServices.UpdatePresenceStateAsync(WrappedPresenceStateType.UserState, 6500, null));

            Assert.True(await WithinTimeout(busy.Task));
        }

        /// <summary>
        /// The server aggregates a user's presence from the user state when one is set, over any machine state its
        /// endpoints publish (as the UCMA connector does at every log-on), and from the machine state only without one.
        /// </summary>
        [Fact]
        public async Task AggregatedPresenceIsTheUserStateOverMachineStatesAndAMachineStateWithoutOne()
        {
            var (_, alice, bob) = await SignInAsync();
            await WithinTimeout(bob.PresenceServices.UpdatePresenceStateAsync(WrappedPresenceStateType.EndpointState, 15500, null, WrappedDeviceType.Computer));
            Assert.Equal(WrappedPresenceAvailability.Away, await QueryAvailabilityAsync(alice, Bob));

            await WithinTimeout(bob.PresenceServices.UpdatePresenceStateAsync(WrappedPresenceStateType.UserState, 6500, null));
            await WithinTimeout(bob.PresenceServices.UpdatePresenceStateAsync(WrappedPresenceStateType.EndpointState, 3500, null, WrappedDeviceType.Computer));

            Assert.Equal(WrappedPresenceAvailability.Busy, await QueryAvailabilityAsync(alice, Bob));
        }

        [Fact]
        public async Task ConferenceRelaysAMessageToTheInvitedMember()
        {
            var (_, alice, bob) = await SignInAsync();
            var received = new TaskCompletionSource<string>();
            bob.ConferenceInvitationReceived += async (s, e) =>
            {
                await e.ConferenceInvitation.AcceptAsync();
                IWrappedConversation conference = e.ConferenceInvitation.Conversation;
                await conference.ConferenceSession.JoinAsync(null);
                IWrappedInstantMessagingCall call = conference.CreateInstantMessagingCall();
                call.InstantMessagingFlowConfigurationRequested += (s2, f) => f.Flow.MessageReceived += (s3, m) => received.TrySetResult(m.TextBody);
                await call.EstablishAsync();
            };
            IWrappedConversation conversation = alice.CreateConversation("team", null);
            await WithinTimeout(conversation.ConferenceSession.JoinAsync(null));
            IWrappedInstantMessagingCall aliceCall = conversation.CreateInstantMessagingCall();
            await WithinTimeout(aliceCall.EstablishAsync());
            var bobJoined = new TaskCompletionSource<bool>();
            conversation.RemoteParticipantAttendanceChanged += (s, e) => bobJoined.TrySetResult(true);

            await WithinTimeout(conversation.CreateConferenceInvitation().DeliverAsync(Bob, "join us"));
            await WithinTimeout(bobJoined.Task);
            await WithinTimeout(aliceCall.Flow.SendMessageAsync(new ContentType("text/plain; charset=utf-8"), Encoding.UTF8.GetBytes("welcome")));

            Assert.Equal("welcome", await WithinTimeout(received.Task));
        }

        [Fact]
        public async Task PersistentChatRoomRelaysAMessageToTheOtherMember()
        {
            var (platform, alice, bob) = await SignInAsync();
            Uri room = server.SeedRoom("Release", "Release planning", new[] { Alice, Bob });
            IWrappedChatRoomSession aliceSession = await JoinAsync(alice, room);
            IWrappedChatRoomSession bobSession = await JoinAsync(bob, room);
            var received = new TaskCompletionSource<WrappedChatMessage>();
            bobSession.ChatMessageReceived += (s, e) => received.TrySetResult(e.Message);

            IWrappedFormattedOutboundChatMessage message = platform.FormattedOutboundChatMessageFactory.CreateFormattedOutboundChatMessage(false, null);
            message.AppendPlainText("build is green");
            await WithinTimeout(aliceSession.SendMessageAsync(message));

            Assert.Equal("build is green", (await WithinTimeout(received.Task)).MessageContent);
        }

        private async Task<(IWrappedCollaborationPlatform<UserEndpoint, GroupChatEndpoint> platform, UserEndpoint alice, UserEndpoint bob)> SignInAsync()
        {
            var settings = new UntrustedClientPlatformInitializationSettings(
                SupportedModalities.InstantMessaging | SupportedModalities.GroupChat, new EmptyExecutionContext(), true, AuthenticationProtocols.None,
                new IdentityInitializationSettings(null, null, null, null))
            {
                IsUcmaAssemblyVersionValidationDisabled = true
            };
            var platform = new CollaborationPlatformFactory().CreatePlatform(settings);
            await WithinTimeout(platform.StartupAsync());
            var alice = platform.CreateUserEndpoint(null, new TrustedEndpointCredentialsSettings(new Uri(Alice)), null, new EmptyExecutionContext());
            var bob = platform.CreateUserEndpoint(null, new TrustedEndpointCredentialsSettings(new Uri(Bob)), null, new EmptyExecutionContext());
            await WithinTimeout(alice.EstablishAsync());
            await WithinTimeout(bob.EstablishAsync());
            return (platform, alice, bob);
        }

        private static async Task<WrappedPresenceAvailability?> QueryAvailabilityAsync(UserEndpoint user, string target)
        {
            var notifications = await WithinTimeout(user.PresenceServices.PresenceQueryAsync(new[] { target }, new[] { "state" }, null));
            return notifications.Single().AggregatedPresenceState?.Availability;
        }

        private async Task<IWrappedChatRoomSession> JoinAsync(UserEndpoint user, Uri room)
        {
            GroupChatEndpoint groupChat = user.CreateGroupChatEndpoint(new Uri(server.PersistentChatPoolUri));
            await WithinTimeout(groupChat.EstablishAsync());
            IWrappedChatRoomSession session = groupChat.CreateChatRoomSession();
            await WithinTimeout(session.JoinAsync(room));
            return session;
        }

        private static async Task WithinTimeout(Task task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(10))));
            await task;
        }

        private static async Task<T> WithinTimeout<T>(Task<T> task)
        {
            await WithinTimeout((Task)task);
            return await task;
        }
    }
}
