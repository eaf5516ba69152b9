namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Security.Claims;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Collaboration.Model.Presence;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Tests.Common;
    using Xunit;
    using static CaldaVex.Core.Tests.Host.BackEnd;
    using LegacyPresenceState = CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState;
    using ILegacyConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector;
    using PresenceState = CaldaVex.Core.Collaboration.Model.Users.PresenceState;
    using ApplicationType = CaldaVex.Core.Collaboration.Connectors.ApplicationType;
    using ComposingStateChangedEventArgs = CaldaVex.Core.Collaboration.Connectors.ComposingStateChangedEventArgs;

    /// <summary>
    ///     The jobs of the back end started through the host's own steps behind the licence gate (<see cref="BackEnd" />):
    ///     users' connectors made by the host's connector coupler, logged on with the claims of the mobile module's log-on
    ///     token and driven through the connector calls the session model makes; mobile clients over the host's WebSocket
    ///     where the session path serves a job.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class HostJobsTests : IAsyncLifetime
    {
        private const string Alice = "sip:alice@localhost";

        private const string Bob = "sip:bob@localhost";

        private const string Carol = "sip:carol@localhost";

        private readonly List<IDisposable> started = new List<IDisposable>();

        private BackEnd backEnd;

        private CoupledConnector<ILegacyConnector, IShimmableConnector> alice;

        private CoupledConnector<ILegacyConnector, IShimmableConnector> bob;

        public async Task InitializeAsync()
        {
            backEnd = await BackEnd.StartAsync();
            alice = await LogOnAsync(Alice);
            bob = await LogOnAsync(Bob);
        }

        public Task DisposeAsync()
        {
            foreach (var part in Enumerable.Reverse(started))
            {
                part.Dispose();
            }

            backEnd?.Dispose();
            return Task.CompletedTask;
        }

        /// <summary>
        ///     A mobile session is sent a room's updates through the subscription of the room's conversation screen,
        ///     as for every room; no global subscription of a mobile session covers rooms.
        /// </summary>
        [Fact]
        public async Task RoomJoinedThroughASessionIsAnsweredAndRelaysAMemberMessage()
        {
            var room = backEnd.Server.SeedRoom("Release", "Release planning", new[] { Alice, Carol }).ToString();
            await WithinTimeout(alice.Connector.JoinGroupAsync(room));
            var carol = await backEnd.LogOnAsync("carol@localhost", "Carol-Pa55");

            await carol.SubscribeAsync("ChatRoomConversationScreen", room);
            await carol.SendAsync("JoinGroupRequest", "\"groupId\":\"" + room + "\",\"lastKnownGroupName\":\"Release\"");

            await carol.ReceiveAsync(frame => frame.Contains("\"$type\":\"GroupsUpdatesResponse\"") && frame.Contains("\"JoinedState\":\"Joined\""));
            await WithinTimeout(alice.Connector.SendMessageAsync(room, Text("build is green")));
            await carol.ReceiveAsync(frame => frame.Contains("\"$type\":\"MessagesResponse\"") && frame.Contains("build is green"));
        }

        [Theory]
        [InlineData("eve@localhost", "Eve-Pa55")]
        [InlineData("carol@localhost", "Alice-Pa55")]
        public async Task SessionOfAnUnknownUserOrWithAWrongPasswordEndsWithoutLoggingOn(string userName, string password)
        {
            var client = await backEnd.ConnectAsync(userName, password);

            await Assert.ThrowsAnyAsync<Exception>(() => client.ReceiveAsync(frame => frame.Contains("\"$type\":\"LogOnSuccessResponse\"")));
            Assert.True(client.IsClosed);
        }

        [Fact]
        public async Task LegacyLogOnThroughTheShimSucceeds()
        {
            var carol = CreateConnector();
            var events = new ConcurrentQueue<ChatEvent>();
            carol.LegacyConnector.ChatEventAdded += (sender, e) => events.Enqueue(e.ChatEvent);

            carol.LegacyConnector.LogOn(Identity("carol@localhost"), LegacyPresenceState.Available, false, null);

            Assert.Equal(Carol, (await Eventually(() => events.OfType<LogOnSuccessEvent>().FirstOrDefault())).LoggedInUserId);
        }

        [Fact]
        public async Task ComposingStateReachesTheOtherUser()
        {
            var received = Next<MessageReceivedEventArgs>(h => bob.Connector.MessageReceived += h);
            AcceptChatRequests(bob);
            alice.Connector.OpenChat(Bob);
            await WithinTimeout(alice.Connector.SendMessageAsync(Bob, Text("typing next")));
            await WithinTimeout(received);
            var composing = Next<ComposingStateChangedEventArgs>(h => bob.Connector.ComposingStateChanged += h);

            alice.Connector.NotifyComposing(Bob);

            var state = await WithinTimeout(composing);
            Assert.Equal(Alice, state.UserId);
            Assert.True(state.IsComposing);
        }

        [Fact]
        public async Task PresenceSetInASessionReachesTheOthersSubscription()
        {
            var carol = await backEnd.LogOnAsync("carol@localhost", "Carol-Pa55");
            var busy = Next<UserMetadataReceivedEventArgs>(h => bob.Connector.UserMetadataReceived += h,
                e => e.Update.UserId == Carol && e.Update.Metadata.OfType<PresenceStateMetadata>().Any(m => m.PresenceState == PresenceState.Busy));
            await WithinTimeout(bob.Connector.SubscribeUsersAsync(new[] { Carol }, SubscriptionMode.Transient));

            await carol.SendAsync("SetPresenceRequest", "\"state\":\"Busy\"");

            await WithinTimeout(busy);
        }

        [Fact]
        public async Task ContactsAreAddedAndRemoved()
        {
            await WithinTimeout(alice.Connector.AddContactsAsync(new[] { new ContactPreference(Bob, Enumerable.Empty<IContactMetadata>()) }, new SynchronousProgress<QueryProgressNotification<string, IContactPreference>>(p => { })));
            Assert.Equal(new[] { Bob }, (await WithinTimeout(alice.Connector.LoadContactPreferencesAsync(true))).Select(c => c.Id));

            await WithinTimeout(alice.Connector.RemoveContactsAsync(new[] { Bob }, new SynchronousProgress<QueryProgressNotification<string, IContactPreference>>(p => { })));

            Assert.Empty(await WithinTimeout(alice.Connector.LoadContactPreferencesAsync(true)));
        }

        [Fact]
        public async Task RoomFileUploadedByOneMemberIsDownloadedWholeByAnother()
        {
            var content = Enumerable.Range(0, 150000).Select(i => (byte)(i * 7)).ToArray();
            ServeFileStoreOnAFreePort();
            var room = backEnd.Server.SeedRoom("Release", "Release planning", new[] { Alice, Bob }).ToString();
            await WithinTimeout(alice.Connector.JoinGroupAsync(room));
            await WithinTimeout(bob.Connector.JoinGroupAsync(room));

            var uploaded = await WithinTimeout(alice.Connector.UploadFileAsync("plan.bin", room, new MemoryStream(content)));

            Assert.Equal(content, await ReadContentAsync(await WithinTimeout(bob.Connector.DownloadFileAsync(uploaded.FileId, room))));
        }

        /// <summary>
        ///     A file goes to a room as a client sends it: uploaded over HTTP to the host's file transfer service, then sent
        ///     in a message; the room's members get a link to it, which downloads it through the same service.
        /// </summary>
        [Fact]
        public async Task FileUploadedToARoomThroughTheFileTransferServiceIsDownloadedThroughIt()
        {
            ServeFileStoreOnAFreePort();
            var room = backEnd.Server.SeedRoom("Release", "Release planning", new[] { Carol }).ToString();
            var carol = await backEnd.LogOnAsync("carol@localhost", "Carol-Pa55");
            await carol.SubscribeAsync("ChatRoomConversationScreen", room);
            await carol.SendAsync("JoinGroupRequest", "\"groupId\":\"" + room + "\",\"lastKnownGroupName\":\"Release\"");
            await carol.ReceiveAsync(frame => frame.Contains("\"JoinedState\":\"Joined\""));
            using (var client = new HttpClient())
            {
                var uploaded = await UploadAsync(client, "UploadFile?SessionId=" + await carol.SessionIdAsync() + "&ChatId=" + Uri.EscapeDataString(room) + "&FileName=plan.txt", "release plan");
                var fileId = Regex.Match(await uploaded.Content.ReadAsStringAsync(), "\"FileId\":\"([^\"]+)\"").Groups[1].Value;

                await carol.SendAsync("SendMessageRequest", "\"chatId\":\"" + room + "\",\"content\":{\"$type\":\"MessageContent\",\"body\":[{\"$type\":\"UploadedFileMessagePart\"," +
                    "\"fileId\":\"" + fileId + "\",\"fileName\":\"plan.txt\",\"fileSize\":12}],\"isAlert\":false}");
                var message = await carol.ReceiveAsync(frame => frame.Contains("\"$type\":\"MessagesResponse\"") && frame.Contains("DownloadFileAttachment"));
                var downloaded = await client.GetAsync(Regex.Unescape(Regex.Match(message, "\"(http[^\"]*DownloadFileAttachment[^\"]*)\"").Groups[1].Value));

                Assert.Equal("release plan", await downloaded.Content.ReadAsStringAsync());
                Assert.Equal("\"plan.txt\"", downloaded.Content.Headers.ContentDisposition.FileName);
            }
        }

        [Fact]
        public async Task UploadToAChatThatTakesNoFilesIsRefusedAsAnUnknownRecipient()
        {
            var carol = await backEnd.LogOnAsync("carol@localhost", "Carol-Pa55");
            using (var client = new HttpClient())
            {
                var uploaded = await UploadAsync(client, "UploadFile?sessionid=" + await carol.SessionIdAsync() + "&chatid=ucma-multiparty:team&filename=plan.txt", "release plan");

                Assert.Equal(HttpStatusCode.BadRequest, uploaded.StatusCode);
                Assert.Contains("\"Description\":\"RecipientNotFound\"", await uploaded.Content.ReadAsStringAsync());
            }
        }

        [Fact]
        public async Task PrivateFileSentByOneUserIsReceivedWholeByTheOther()
        {
            var content = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            var greeted = Next<MessageReceivedEventArgs>(h => bob.Connector.MessageReceived += h);
            AcceptChatRequests(bob);
            alice.Connector.OpenChat(Bob);
            await WithinTimeout(alice.Connector.SendMessageAsync(Bob, Text("a file follows")));
            await WithinTimeout(greeted);
            var linked = Next<MessageReceivedEventArgs>(h => bob.Connector.MessageReceived += h, e => e.Message.Content.Body.OfType<DownloadLinkMessagePart>().Any());

            var uploaded = await WithinTimeout(alice.Connector.UploadFileAsync("notes.bin", Bob, new MemoryStream(content)));
            await WithinTimeout(alice.Connector.SendMessageAsync(Bob, new MessageContent(new[] { new UploadedFileMessagePart(uploaded.FileId, "notes.bin", content.Length) }, false)));

            var link = (await WithinTimeout(linked)).Message.Content.Body.OfType<DownloadLinkMessagePart>().Single();
            Assert.Equal(content, await ReadContentAsync(await WithinTimeout(bob.Connector.DownloadFileAsync(link.FileId, Alice))));
        }

        [Fact]
        public async Task PreferencesSavedLastFromTwoSessionsAreLoadedAgain()
        {
            var second = await LogOnAsync(Alice);
            await WithinTimeout(second.Connector.LoadCustomPreferencesAsync(new[] { "mobile.preferences" }, true));
            await WithinTimeout(alice.Connector.SaveCustomPreferencesAsync(new Dictionary<string, string> { { "mobile.preferences", "{\"v\":1}" } }));
            await WithinTimeout(second.Connector.SaveCustomPreferencesAsync(new Dictionary<string, string> { { "mobile.preferences", "{\"v\":2}" } }));

            var loaded = await WithinTimeout((await LogOnAsync(Alice)).Connector.LoadCustomPreferencesAsync(new[] { "mobile.preferences" }, true));

            Assert.Equal("{\"v\":2}", loaded["mobile.preferences"]);
        }

        [Fact]
        public async Task LogOffSignsTheUserOut()
        {
            bob.Connector.OpenChat(Alice);

            await WithinTimeout(alice.Connector.LogOffAsync());

            await Assert.ThrowsAsync<MessageSendException>(() => WithinTimeout(bob.Connector.SendMessageAsync(Alice, Text("still there?"))));
        }

        /// <summary>
        ///     Creates a mobile user's connector through the host's coupler, without a transformation (as the agent
        ///     connection manager asks for its connectors); its session already passed the licence gate of log-on.
        /// </summary>
        private CoupledConnector<ILegacyConnector, IShimmableConnector> CreateConnector()
        {
            var coupled = ((ConnectorCouplerFactory)backEnd.ConnectorFactory).CreateCoupledConnector<object>(ApplicationType.User, SupportedModalities.InstantMessaging | SupportedModalities.Multiparty | SupportedModalities.GroupChat | SupportedModalities.PrivateFileTransfer,
                SupportedPreferences.Contacts | SupportedPreferences.Groups, ClientDeviceType.Mobile, "Mobile", null, AlwaysCompliantGlobalLicenseEnforcementPolicy.Instance).Connector;
            started.Add(coupled.Connector);
            return coupled;
        }

        /// <summary>
        ///     Posts a text file to the host's mobile file transfer service.
        /// </summary>
        private Task<HttpResponseMessage> UploadAsync(HttpClient client, string request, string text)
        {
            var content = new StringContent(text);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return client.PostAsync(backEnd.SessionServiceUrl + request, content);
        }

        /// <summary>
        ///     Points the stand-in's persistent chat file store at a free loopback port.
        /// </summary>
        private void ServeFileStoreOnAFreePort()
        {
            backEnd.Server.PersistentChatFileStoreUri = new Uri("http://localhost:" + NetworkHttpClientTests.GetFreePort() + "/PersistentChat/MGCWebService.asmx");
        }

        private async Task<CoupledConnector<ILegacyConnector, IShimmableConnector>> LogOnAsync(string sipAddress)
        {
            var connector = CreateConnector();
            await WithinTimeout(connector.Connector.LogOnAsync(Identity(sipAddress.Substring(4)), PresenceState.Available));
            return connector;
        }

        /// <summary>
        ///     The identity of a mobile client's log-on token, which a session hands its connector: the claims the
        ///     mobile module expects, user name and password (by default the directory stand-in's password of the
        ///     user, e.g. Alice-Pa55).
        /// </summary>
        private static ClaimsIdentity Identity(string userName, string password = null)
        {
            return new ClaimsIdentity(new[]
            {
                new Claim("http://schemas.zalvono.com/identity/claims/username", userName),
                new Claim("http://schemas.zalvono.com/identity/claims/password", password ?? char.ToUpperInvariant(userName[0]) + userName.Substring(1, userName.IndexOf('@') - 1) + "-Pa55")
            }, "Token");
        }

        /// <summary>
        ///     Accepts incoming chat requests as the private chat model does when its user accepts them.
        /// </summary>
        private static void AcceptChatRequests(CoupledConnector<ILegacyConnector, IShimmableConnector> user)
        {
            user.Connector.IncomingChatStateChanged += (sender, e) =>
            {
                if (e.NewChatState == IncomingChatState.Incoming)
                {
                    user.Connector.AcceptChatRequestAsync(e.Request);
                }
            };
        }

        private static async Task<byte[]> ReadContentAsync(FileTransferResponse response)
        {
            var content = new MemoryStream();
            await response.Metadata.OfType<FileContentMetadata>().Single().FileContent.CopyToAsync(content);
            return content.ToArray();
        }

        private static IMessageContent Text(string text)
        {
            return new MessageContent(new[] { new PlainTextMessagePart(text) }, false);
        }

        /// <summary>
        ///     The next event args raised (that match, when a condition is given) after subscribing.
        /// </summary>
        private static Task<T> Next<T>(Action<EventHandler<T>> subscribe, Func<T, bool> condition = null)
        {
            var next = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            subscribe((sender, e) =>
            {
                if (condition == null || condition(e))
                {
                    next.TrySetResult(e);
                }
            });
            return next.Task;
        }

        /// <summary>
        ///     The first value that is not null, waiting for it as long as the timeout allows.
        /// </summary>
        private static async Task<T> Eventually<T>(Func<T> value)
            where T : class
        {
            var waited = TimeSpan.Zero;
            for (; value() == null && waited < Timeout; waited += TimeSpan.FromMilliseconds(50))
            {
                await Task.Delay(50);
            }

            return Assert.IsType<T>(value());
        }
    }
}
