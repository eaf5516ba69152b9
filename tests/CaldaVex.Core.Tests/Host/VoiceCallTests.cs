namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Xunit;

    /// <summary>
    ///     Voice calls between web clients, alice and bob, of the back end started through the host's own steps behind the
    ///     licence gate with audio among its modalities; the clients' SDP offers and answers pass through the back end.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class VoiceCallTests : IAsyncLifetime
    {
        private BackEnd backEnd;

        private MobileClient alice;

        private MobileClient bob;

        public async Task InitializeAsync()
        {
            backEnd = await BackEnd.StartAsync(new Dictionary<string, string> { { "global.supportedmodalities", "InstantMessaging,GroupChat,PrivateFileTransfer,Audio" } });
            alice = await backEnd.LogOnWebAsync("alice@localhost", "Alice-Pa55");
            bob = await backEnd.LogOnWebAsync("bob@localhost", "Bob-Pa55");
        }

        public Task DisposeAsync()
        {
            backEnd?.Dispose();
            return Task.CompletedTask;
        }

        [Fact]
        public async Task AlicesOfferAndBobsAnswerPassBetweenThemAlsoInARenegotiationUntilAliceEndsTheCall()
        {
            var bobsCallId = await CallBobAsync();
            await bob.SendAsync("AcceptVoiceCallRequest", "\"callId\":\"" + bobsCallId + "\"");
            await bob.ReceiveAsync(frame => frame.Contains("\"SdpOffer\":\"" + Sdp(50000)));
            await bob.SendAsync("SendVoiceCallAnswerRequest", "\"callId\":\"" + bobsCallId + "\",\"sdp\":\"" + Sdp(50002) + "\"");
            await alice.ReceiveAsync(frame => frame.Contains("\"SdpAnswer\":\"" + Sdp(50002)));
            await alice.ReceiveAsync(frame => IsCallState(frame, "client-call:call-1", "Active"));
            await bob.ReceiveAsync(frame => IsCallState(frame, bobsCallId, "Active"));

            await alice.SendAsync("RenegotiateVoiceCallRequest", "\"callId\":\"client-call:call-1\",\"sdp\":\"" + Sdp(50004) + "\"");
            await bob.ReceiveAsync(frame => frame.Contains("\"SdpOffer\":\"" + Sdp(50004)));
            await bob.SendAsync("SendVoiceCallAnswerRequest", "\"callId\":\"" + bobsCallId + "\",\"sdp\":\"" + Sdp(50006) + "\"");
            await alice.ReceiveAsync(frame => frame.Contains("\"SdpAnswer\":\"" + Sdp(50006)));

            await alice.SendAsync("EndVoiceCallRequest", "\"callId\":\"client-call:call-1\",\"terminationReason\":null");
            await bob.ReceiveAsync(frame => IsCallState(frame, bobsCallId, "Terminated") && frame.Contains("\"EndedRemote\""));
            Assert.DoesNotContain(await alice.ReceiveAsync(frame => IsCallState(frame, "client-call:call-1", "Terminated")), "CallError");
        }

        [Fact]
        public async Task CallThatBobRejectsEndsDeclinedRemotely()
        {
            var bobsCallId = await CallBobAsync();
            await bob.SendAsync("RejectVoiceCallRequest", "\"callId\":\"" + bobsCallId + "\"");
            await alice.ReceiveAsync(frame => IsCallState(frame, "client-call:call-1", "Terminated") && frame.Contains("\"DeclinedRemotely\""));
        }

        [Fact]
        public async Task AlicesCallInHerMultipartyChatIsAnsweredByTheConferenceAlsoInARenegotiationAndBobSeesHerAudioUntilSheEndsIt()
        {
            await alice.SendAsync("CreateMultipartyChatRequest", "\"multipartyChatId\":\"client-multiparty:talk-1\",\"subject\":\"talk\",\"userIds\":[\"sip:bob@localhost\"]");
            var chatId = SessionChatTests.MultipartyChatId(await bob.ReceiveAsync(frame => frame.Contains("MultipartyChatsUpdateResponse") && frame.Contains("Incoming")));
            await bob.SendAsync("JoinMultipartyChatRequest", "\"multipartyChatId\":\"" + chatId + "\"");
            await bob.ReceiveAsync(frame => frame.Contains("MultipartyChatsUpdateResponse") && frame.Contains("\"Joined\""));

            await alice.SendAsync("StartVoiceCallRequest", "\"callId\":\"client-call:talk\",\"chatId\":\"client-multiparty:talk-1\",\"sdp\":\"" + Sdp(50000) + "\"");
            await alice.ReceiveAsync(frame => frame.Contains("\"SdpAnswer\":\"") && frame.Contains("m=audio 9 RTP/AVP 0\\r\\nc=IN IP4 127.0.0.1"));
            await alice.ReceiveAsync(frame => IsCallState(frame, "client-call:talk", "Active"));
            await bob.ReceiveAsync(frame => AlicesModalities(frame)?.Contains("Audio") == true);
            await alice.SendAsync("RenegotiateVoiceCallRequest", "\"callId\":\"client-call:talk\",\"sdp\":\"" + Sdp(50004) + "\"");
            await alice.ReceiveAsync(frame => frame.Contains("\"SdpAnswer\":\"") && frame.Contains(" 2 IN IP4 127.0.0.1\\r\\n"));

            await alice.SendAsync("EndVoiceCallRequest", "\"callId\":\"client-call:talk\",\"terminationReason\":null");
            // Her modalities without audio that follow those with it (bob saw her without any as he joined).
            var audio = false;
            await bob.ReceiveAsync(frame => (audio |= AlicesModalities(frame)?.Contains("Audio") == true) && AlicesModalities(frame)?.Contains("Audio") == false);
        }

        /// <summary>
        ///     An SDP offer or answer of audio whose media port tells it apart, as a JSON string's content.
        /// </summary>
        private static string Sdp(int port) => "v=0\\r\\no=- " + port + " 1 IN IP4 127.0.0.1\\r\\ns=-\\r\\nt=0 0\\r\\nm=audio " + port + " RTP/AVP 0\\r\\na=rtpmap:0 PCMU/8000\\r\\n";

        /// <summary>
        ///     Alice's active modalities that a multiparty chat's participants update tells, or null.
        /// </summary>
        private static string AlicesModalities(string frame)
        {
            var modalities = Regex.Match(frame, "\"sip:alice@localhost\":\\[[^\\]]*\"MultipartyChatParticipantModalitiesUpdate\",\"ActiveModalities\":\"([^\"]*)\"");
            return modalities.Success ? modalities.Groups[1].Value : null;
        }

        private static bool IsCallState(string frame, string callId, string state) => frame.Contains("\"CallUpdates\":{\"" + callId + "\"") && frame.Contains("\"NewState\":\"" + state + "\"");

        /// <summary>
        ///     Alice calls bob with her offer; returns the ID of the call that rings in bob's session.
        /// </summary>
        private async Task<string> CallBobAsync()
        {
            await alice.SendAsync("StartVoiceCallRequest", "\"callId\":\"client-call:call-1\",\"chatId\":\"sip:bob@localhost\",\"sdp\":\"" + Sdp(50000) + "\"");
            const string Updates = "\"CallUpdates\":{\"";
            var incoming = await bob.ReceiveAsync(frame => frame.Contains(Updates) && frame.Contains("\"NewState\":\"Incoming\""));
            return incoming.Substring(incoming.IndexOf(Updates, StringComparison.Ordinal) + Updates.Length).Split('"')[0];
        }
    }
}
