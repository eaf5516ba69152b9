namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Security.Claims;
    using System.Text;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Modules.FoundationApi;
    using Microsoft.Rtc.StandIn;
    using CaldaVex.Core.Tests.Common;
    using Xunit;
    using ApplicationType = CaldaVex.Core.Collaboration.Connectors.ApplicationType;
    using PresenceState = CaldaVex.Core.Collaboration.Model.Users.PresenceState;

    /// <summary>
    ///     The Foundation API module, behind its licence gate: the host started with the module on the shipped local
    ///     configuration switched to an auto-provisioned (trusted) platform on the UCMA stand-in; the module built as the
    ///     host builds it once the licence step is passed, over the management tool's template files; its services
    ///     called over HTTP.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class FoundationApiTests : IAsyncLifetime
    {
        private const string Alice = "sip:alice@localhost";

        private const string Bot = "sip:bot@localhost";

        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private readonly StandInServer server = StandInServer.Reset();

        private readonly string directory = Path.Combine(Path.GetTempPath(), "cvx-foundationapi-" + Guid.NewGuid().ToString("N"));

        private readonly HttpClient http = new HttpClient { Timeout = Timeout };

        private readonly Startup startup = new Startup();

        private FoundationApiModule module;

        private string baseUrl;

        public async Task InitializeAsync()
        {
            server.PersistentChatPoolUri = "sip:persistentchat@localhost";
            server.SeedUser(Alice, "Alice", "alice@localhost");
            server.SeedUser(Bot, "Bot");
            var port = NetworkHttpClientTests.GetFreePort();
            baseUrl = "http://localhost:" + port + "/";
            await startup.StartAsync(ReadConfiguration(port));
            await Assert.ThrowsAsync<HttpRequestException>(() => http.GetAsync(baseUrl + "authentication/token?user=admin"));

            Directory.CreateDirectory(directory);
            foreach (var name in new[] { "Agents.xml", "Users.xml", "Throttles.xml" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", name), Path.Combine(directory, name));
            }

            module = startup.CreateFoundationApiModule(directory);
            module.Start();
        }

        public Task DisposeAsync()
        {
            module?.Dispose();
            startup.Dispose();
            http.Dispose();
            Directory.Delete(directory, true);
            return Task.CompletedTask;
        }

        [Fact]
        public async Task AgentProvisionedThroughTheServiceListsItsChannelsAndPostsToAChannelThatTheUserReceives()
        {
            server.SeedUser("sip:bob@localhost", "Bob Baker", "bob@localhost");
            var room = server.SeedRoom("Team", "The team", new[] { Bot }).Segments.Last();
            var alice = ((ConnectorCouplerFactory)startup.ConnectorFactory).CreateCoupledConnector<object>(ApplicationType.User, SupportedModalities.InstantMessaging | SupportedModalities.GroupChat,
                SupportedPreferences.None, ClientDeviceType.Mobile, "Mobile", null, AlwaysCompliantGlobalLicenseEnforcementPolicy.Instance).Connector;
            await WithinTimeout(alice.Connector.LogOnAsync(new ClaimsIdentity(new[] { new Claim(CaldaVex.Core.Ucma.Identity.ClaimTypes.SipAddress, Alice) }, "Test"), PresenceState.Available));
            var received = new TaskCompletionSource<MessageReceivedEventArgs>();
            var incoming = new TaskCompletionSource<IncomingChatStateChangedEventArgs>();
            alice.Connector.MessageReceived += (sender, e) => received.TrySetResult(e);
            alice.Connector.IncomingChatStateChanged += (sender, e) =>
            {
                if (e.NewChatState == IncomingChatState.Incoming)
                {
                    incoming.TrySetResult(e);
                }
            };
            var admin = await TokenAsync(null);

            var agent = "{\"id\":\"bot\",\"logOnName\":\"sip:bot@localhost\",\"channels\":[\"contact:alice@localhost\",\"contact:bob@localhost\",\"chat-room:" + room +
                "\"],\"metaData\":{},\"provisioningMode\":\"System\",\"users\":[]}";
            Assert.Equal(HttpStatusCode.OK, (await CallAsync(HttpMethod.Post, "provisioning/agents", admin, agent)).StatusCode);
            var bot = await TokenAsync("bot");
            var sent = Eventually(() => CallAsync(HttpMethod.Post, "collaboration/messages", bot, "{\"channelId\":\"contact:alice@localhost\",\"text\":\"build is green\"}"));

            // The post waits for alice to accept the agent's chat; the agent's other calls are answered meanwhile.
            var request = (await WithinTimeout(incoming.Task)).Request;
            var channels = await (await Eventually(() => CallAsync(HttpMethod.Get, "collaboration/channels", bot, null), body => body.Contains("chat-room:"))).Content.ReadAsStringAsync();
            Assert.Contains("\"DisplayName\":\"Alice\",\"EmailAddress\":\"alice@localhost\",\"Id\":\"contact:alice@localhost\"", channels);
            Assert.Contains("\"DisplayName\":\"Bob Baker\",\"EmailAddress\":\"bob@localhost\",\"Id\":\"contact:bob@localhost\"", channels);
            Assert.Contains("\"DisplayName\":\"Team\",\"EmailAddress\":null,\"Id\":\"chat-room:" + room + "\"", channels);
            Assert.Equal(HttpStatusCode.OK, (await CallAsync(HttpMethod.Get, "collaboration/events?since=0", bot, null)).StatusCode);
            Assert.False(sent.IsCompleted);
            await alice.Connector.AcceptChatRequestAsync(request);

            Assert.Equal(HttpStatusCode.OK, (await WithinTimeout(sent)).StatusCode);
            var message = await WithinTimeout(received.Task);
            Assert.Equal(Bot, message.ChatId);
            Assert.Equal("build is green", ((PlainTextMessagePart)message.Message.Content.Body.Single()).Text);
            Assert.Contains("<Id>bot</Id>", File.ReadAllText(Path.Combine(directory, "Agents.xml")));
        }

        [Fact]
        public async Task ProvisioningAnswersTheProvisioningManagersRefusals()
        {
            var admin = await TokenAsync(null);
            await CallAsync(HttpMethod.Post, "provisioning/throttles", admin, "{\"id\":\"messages\",\"throttleType\":\"MessagesPerMinute\",\"threshold\":10,\"agents\":[]}");

            Assert.Equal(HttpStatusCode.Conflict, (await CallAsync(HttpMethod.Post, "provisioning/throttles", admin, "{\"id\":\"messages\",\"throttleType\":\"MessagesPerMinute\",\"threshold\":5,\"agents\":[]}")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await CallAsync(HttpMethod.Get, "provisioning/agents/nobody", admin, null)).StatusCode);
            var changed = await CallAsync(HttpMethod.Put, "provisioning/throttles", admin, "{\"id\":\"messages\",\"throttleType\":\"ConcurrentTransfers\",\"threshold\":10,\"agents\":[]}");
            Assert.Equal(HttpStatusCode.Conflict, changed.StatusCode);
            Assert.Contains("DifferentThrottleTypeException", await changed.Content.ReadAsStringAsync());
            await CallAsync(HttpMethod.Post, "provisioning/users", admin, "{\"id\":\"carol\",\"username\":\"carol\"}");
            Assert.Equal(HttpStatusCode.Forbidden, (await CallAsync(HttpMethod.Get, "provisioning/agents", await TokenAsync(null, "carol"), null)).StatusCode);
        }

        /// <summary>
        ///     The shipped local configuration with the module on, its platform auto-provisioned and its service on the
        ///     given port without TLS.
        /// </summary>
        private static HostConfiguration ReadConfiguration(int port)
        {
            return BackEnd.ReadShippedConfiguration(new Dictionary<string, string>
            {
                { "global.service.modules", "foundationapi" },
                { "connector.ucma.platform.useuntrustedconnection", "False" },
                { "connector.ucma.autoprovisioning.enabled", "True" },
                { "connector.ucma.autoprovisioning.applicationid", "urn:application:caldavex" },
                { "foundationapi.service.port", port.ToString() }
            });
        }

        private async Task<string> TokenAsync(string agentId, string user = "admin")
        {
            var response = await http.GetAsync(baseUrl + "authentication/token?user=" + user + (agentId == null ? string.Empty : "&agent=" + agentId));
            var body = await response.Content.ReadAsStringAsync();
            return body.Split('"')[3];
        }

        private Task<HttpResponseMessage> CallAsync(HttpMethod method, string path, string token, string json)
        {
            var request = new HttpRequestMessage(method, baseUrl + path);
            request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + token);
            if (json != null)
            {
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            }

            return http.SendAsync(request);
        }

        /// <summary>
        ///     Repeats a call until it succeeds with a body that <paramref name="complete" /> takes, if given (the agent
        ///     logs on and activates its channels in the background after it is provisioned).
        /// </summary>
        private static async Task<HttpResponseMessage> Eventually(Func<Task<HttpResponseMessage>> call, Func<string, bool> complete = null)
        {
            var until = DateTime.UtcNow + Timeout;
            var response = await call();
            while (!(response.IsSuccessStatusCode && (complete == null || complete(await response.Content.ReadAsStringAsync()))) && DateTime.UtcNow < until)
            {
                await Task.Delay(200);
                response = await call();
            }

            return response;
        }

        private static async Task<T> WithinTimeout<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(Timeout)));
            return await task;
        }
    }
}
