namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Threading.Tasks;

    using Xunit;

    /// <summary>
    ///     Private and multiparty chats between two mobile clients, alice and bob, of the back end started through the
    ///     host's own steps behind the licence gate; each client has subscribed to the chat's conversation screen.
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
            var invitation = await bob.ReceiveAsync(frame => frame.Contains("MultipartyChatsUpdateResponse") && frame.Contains("Incoming"));
            const string Updates = "\"MultipartyChatUpdates\":{\"";
            var chatId = invitation.Substring(invitation.IndexOf(Updates, StringComparison.Ordinal) + Updates.Length).Split('"')[0];
            await bob.SubscribeAsync("MultipartyConversationScreen", chatId);
            await bob.ReceiveAsync(frame => frame.Contains("MultipartyChatNameUpdate") && frame.Contains("plan"));

            await bob.SendAsync("JoinMultipartyChatRequest", "\"multipartyChatId\":\"" + chatId + "\"");
            await bob.ReceiveAsync(frame => frame.Contains("MultipartyChatsUpdateResponse") && frame.Contains("\"Joined\""));
            await alice.SendMessageAsync("client-multiparty:mp-1", "the plan");
            await bob.ReceiveAsync(frame => IsMessages(frame, "the plan"));
        }

        private static bool IsMessages(string frame, string text) => frame.Contains("\"$type\":\"MessagesResponse\"") && frame.Contains(text);
    }
}
