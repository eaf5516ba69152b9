namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Threading.Tasks;

    using Xunit;

    /// <summary>
    ///     Private and multiparty chats between mobile clients, alice and bob (and carol), of the back end started through
    ///     the host's own steps behind the licence gate; each client has subscribed to the chat's conversation screen.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class SessionChatTests : IAsyncLifetime
    {
        private BackEnd backEnd;

        private MobileClient alice;

        private MobileClient bob;

        public async Task InitializeAsync()
        {
            backEnd = await BackEnd.StartAsync();
            alice = await backEnd.LogOnAsync("alice@localhost", "Alice-Pa55");
            bob = await backEnd.LogOnAsync("bob@localhost", "Bob-Pa55");
        }

        public Task DisposeAsync()
        {
            backEnd?.Dispose();
            return Task.CompletedTask;
        }

        [Fact]
        public async Task BobAcceptsAlicesPrivateChatAndReadsHerMessageAndAliceReadsHisAnswer()
        {
            await alice.SubscribeAsync("PrivateConversationScreen", "sip:bob@localhost");
            await bob.SubscribeAsync("PrivateConversationScreen", "sip:alice@localhost");

            await alice.SendAsync("OpenPrivateChatRequest", "\"chatId\":\"sip:bob@localhost\"");
            await alice.ReceiveAsync(frame => frame.Contains("PrivateChatStateUpdateResponse") && frame.Contains("Established"));
            await alice.SendMessageAsync("sip:bob@localhost", "hello bob");
            await bob.ReceiveAsync(frame => frame.Contains("Incoming") && frame.Contains("hello bob"));

            await bob.SendAsync("AcceptChatRequest", "\"conversationId\":\"sip:alice@localhost\"");
            await bob.ReceiveAsync(frame => IsMessages(frame, "hello bob"));
            await bob.SendMessageAsync("sip:alice@localhost", "hi alice");
            await alice.ReceiveAsync(frame => IsMessages(frame, "hi alice"));
        }

        [Fact]
        public async Task BobJoinsAlicesMultipartyChatAndReadsItsMessage()
        {
            await alice.SubscribeAsync("MultipartyConversationScreen", "client-multiparty:mp-1");
            await alice.SendAsync("CreateMultipartyChatRequest", "\"multipartyChatId\":\"client-multiparty:mp-1\",\"subject\":\"plan\",\"userIds\":[\"sip:bob@localhost\"]");
            var chatId = MultipartyChatId(await bob.ReceiveAsync(frame => frame.Contains("MultipartyChatsUpdateResponse") && frame.Contains("Incoming")));
            await bob.SubscribeAsync("MultipartyConversationScreen", chatId);
            await bob.ReceiveAsync(frame => frame.Contains("MultipartyChatNameUpdate") && frame.Contains("plan"));

            await bob.SendAsync("JoinMultipartyChatRequest", "\"multipartyChatId\":\"" + chatId + "\"");
            await bob.ReceiveAsync(frame => frame.Contains("MultipartyChatsUpdateResponse") && frame.Contains("\"Joined\""));
            await alice.SendMessageAsync("client-multiparty:mp-1", "the plan");
            await bob.ReceiveAsync(frame => IsMessages(frame, "the plan"));
        }

        [Fact]
        public async Task AliceEscalatesHerPrivateChatWithBobAndBobsChatFollowsIntoTheMultipartyChatWithCarol()
        {
            await BobAcceptsAlicesPrivateChatAndReadsHerMessageAndAliceReadsHisAnswer();
            var carol = await backEnd.LogOnAsync("carol@localhost", "Carol-Pa55");
            await alice.SubscribeAsync("MultipartyConversationScreen", "client-multiparty:esc-1");

            await alice.SendAsync("EscalateMultipartyChatRequest", "\"privateChatId\":\"sip:bob@localhost\",\"multipartyChatId\":\"client-multiparty:esc-1\",\"usersIds\":[\"sip:carol@localhost\"]");
            var bobsChatId = MultipartyChatId(await bob.ReceiveAsync(frame => frame.Contains("\"State\":\"Joined\"") && frame.Contains("\"OriginatorPrivateChatId\":\"sip:alice@localhost\"")));
            await bob.SubscribeAsync("MultipartyConversationScreen", bobsChatId);
            var carolsChatId = MultipartyChatId(await carol.ReceiveAsync(frame => frame.Contains("MultipartyChatsUpdateResponse") && frame.Contains("Incoming")));
            await carol.SubscribeAsync("MultipartyConversationScreen", carolsChatId);
            await carol.SendAsync("JoinMultipartyChatRequest", "\"multipartyChatId\":\"" + carolsChatId + "\"");
            await carol.ReceiveAsync(frame => frame.Contains("MultipartyChatsUpdateResponse") && frame.Contains("\"Joined\""));

            await alice.SendMessageAsync("client-multiparty:esc-1", "all three of us");
            await bob.ReceiveAsync(frame => IsMessages(frame, "all three of us"));
            await carol.ReceiveAsync(frame => IsMessages(frame, "all three of us"));
            await bob.SendMessageAsync(bobsChatId, "agreed");
            await alice.ReceiveAsync(frame => IsMessages(frame, "agreed"));
            await carol.ReceiveAsync(frame => IsMessages(frame, "agreed"));
        }

        /// <summary>
        ///     The ID of the (first) multiparty chat that a <c>MultipartyChatsUpdateResponse</c> updates.
        /// </summary>
        internal static string MultipartyChatId(string frame)
        {
            const string Updates = "\"MultipartyChatUpdates\":{\"";
            return frame.Substring(frame.IndexOf(Updates, StringComparison.Ordinal) + Updates.Length).Split('"')[0];
        }

        private static bool IsMessages(string frame, string text) => frame.Contains("\"$type\":\"MessagesResponse\"") && frame.Contains(text);
    }
}
