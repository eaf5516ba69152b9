namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.WebSockets;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Data.Licensing;
    using CaldaVex.Core.Host.Licensing;
    using CaldaVex.Core.Tests.Common;
    using CaldaVex.Stubs.Exchange;
    using CaldaVex.Stubs.Ldap;
    using Microsoft.Rtc.StandIn;
    using Xunit;

    /// <summary>
    ///     The back end started as its program starts it, through <see cref="Startup" />'s own steps over the shipped
    ///     configuration, beginning behind the licence gate: the test hands in the outcome of step 2, a licence of every
    ///     module valid around now. Its outside servers are the stand-ins, the directory and Exchange on free loopback
    ///     ports and the UCMA stand-in in process; its log-on tokens are signed by a certificate made as the README says;
    ///     its clients talk to it as a mobile client does.
    /// </summary>
    internal sealed class BackEnd : IDisposable
    {
        internal static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        private readonly Stack<IDisposable> started = new Stack<IDisposable>();

        private readonly Startup startup = new Startup();

        private TokenSigningCertificate certificate;

        private readonly string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cvx-back-end-" + Guid.NewGuid().ToString("N"))).FullName;

        private BackEnd()
        {
        }

        /// <summary>
        ///     Gets the UCMA stand-in the back end's platform connects to, knowing the users and rooms of its own data as in
        ///     a host run.
        /// </summary>
        public StandInServer Server { get; } = StandInServer.Reset(AppDomain.CurrentDomain.BaseDirectory);

        public HostConfiguration Configuration { get; private set; }

        /// <summary>
        ///     Gets the host's connector coupler (step 4), which makes the connectors of its sessions.
        /// </summary>
        public IThrottlingLegacyConnectorFactory ConnectorFactory => startup.ConnectorFactory;

        /// <summary>
        ///     Gets the URL of the mobile session service, where the identification and file transfer services listen.
        /// </summary>
        public string SessionServiceUrl { get; private set; }

        /// <summary>
        ///     Starts the back end over the shipped configuration with the given settings changed (after those that point
        ///     it at the stand-ins, free ports and a folder of its own).
        /// </summary>
        public static async Task<BackEnd> StartAsync(IDictionary<string, string> changes = null)
        {
            var backEnd = new BackEnd();
            try
            {
                await backEnd.StartHostAsync(changes ?? new Dictionary<string, string>());
                return backEnd;
            }
            catch
            {
                backEnd.Dispose();
                throw;
            }
        }

        /// <summary>
        ///     Logs a mobile client on as the README says and returns it once the log-on has succeeded.
        /// </summary>
        public async Task<MobileClient> LogOnAsync(string userName, string password, string androidPushToken = null)
        {
            var client = await ConnectAsync(userName, password, androidPushToken);
            await client.ReceiveAsync(frame => frame.Contains("\"$type\":\"LogOnSuccessResponse\""));
            return client;
        }

        /// <summary>
        ///     Connects a mobile client as the README says: a log-on token from the identification service for the user's
        ///     name and password, then a log-on request over the mobile WebSocket; returns the client once the request is
        ///     sent.
        /// </summary>
        public async Task<MobileClient> ConnectAsync(string userName, string password, string androidPushToken = null)
        {
            string token;
            using (var http = new HttpClient())
            {
                var issued = await WithinTimeout(http.PostAsync(SessionServiceUrl + "HostIdentificationService/token",
                    new StringContent("{\"userName\":\"" + userName + "\",\"password\":\"" + password + "\"}", Encoding.UTF8, "application/json")));
                token = (await issued.Content.ReadAsStringAsync()).Trim('"');
                Assert.True(issued.IsSuccessStatusCode, token);
            }

            return await SendLogOnAsync(Configuration.Mobile.SocketServerPort, "{\"$type\":\"AndroidPhoneDeviceId\",\"deviceId\":\"" + userName + "-phone\"}",
                androidPushToken == null ? "null" : "{\"$type\":\"AndroidDevicePushToken\",\"pushToken\":\"" + androidPushToken + "\"}", token);
        }

        /// <summary>
        ///     Logs a web client on as a browser does, with a log-on token of the web audience that the token signing
        ///     certificate signed for the user's name and password, over the web port's WebSocket; returns the client once
        ///     the log-on has succeeded.
        /// </summary>
        public async Task<MobileClient> LogOnWebAsync(string userName, string password)
        {
            var client = await SendLogOnAsync(Configuration.Web.Port, "{\"$type\":\"WebDeviceId\",\"deviceId\":\"" + userName + "-browser\"}", "null",
                certificate.CreateLogOnToken("web", userName, password));
            await client.ReceiveAsync(frame => frame.Contains("\"$type\":\"LogOnSuccessResponse\""));
            return client;
        }

        public void Dispose()
        {
            while (started.Count > 0)
            {
                started.Pop().Dispose();
            }

            Directory.Delete(directory, true);
        }

        /// <summary>
        ///     Reads the configuration shipped with the host for local runs (its exe.config), as the host reads it, with
        ///     the given settings changed.
        /// </summary>
        internal static HostConfiguration ReadShippedConfiguration(IDictionary<string, string> changes) => ReadConfiguration(typeof(Startup).Assembly.Location, changes);

        /// <summary>
        ///     Reads the configuration of the host exe at the given path (its exe.config), as the host reads it, with the
        ///     given settings changed.
        /// </summary>
        internal static HostConfiguration ReadConfiguration(string hostExePath, IDictionary<string, string> changes)
        {
            var exeConfiguration = ConfigurationManager.OpenExeConfiguration(hostExePath);
            var appSettings = new NameValueCollection();
            foreach (KeyValueConfigurationElement setting in exeConfiguration.AppSettings.Settings)
            {
                appSettings.Add(setting.Key, setting.Value);
            }

            foreach (var change in changes)
            {
                appSettings[change.Key] = change.Value;
            }

            return HostConfiguration.Read(appSettings, exeConfiguration.ConnectionStrings.ConnectionStrings);
        }

        private async Task<MobileClient> SendLogOnAsync(int port, string deviceId, string devicePushToken, string token)
        {
            var client = await MobileClient.ConnectAsync(new Uri("ws://localhost:" + port + "/"));
            started.Push(client);
            await client.SendAsync("LogOnRequest", "\"deviceId\":" + deviceId + ",\"devicePushToken\":" + devicePushToken + "," +
                "\"authenticationToken\":\"" + token + "\",\"presenceState\":\"Available\",\"disabledModalities\":\"None\",\"synchronizationId\":1,\"clientUnsupportedModalities\":\"None\"");
            return client;
        }

        internal static async Task WithinTimeout(Task task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(Timeout)));
            await task;
        }

        internal static async Task<T> WithinTimeout<T>(Task<T> task)
        {
            await WithinTimeout((Task)task);
            return await task;
        }

        private async Task StartHostAsync(IDictionary<string, string> changes)
        {
            var activeDirectory = new DirectoryServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "directory.ldif"), 0);
            started.Push(activeDirectory);
            var exchange = new ExchangeStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mailboxes.txt"));
            exchange.Start("http://localhost:" + NetworkHttpClientTests.GetFreePort());
            started.Push(exchange);
            certificate = new TokenSigningCertificate();
            started.Push(certificate);

            var sessionServicePort = NetworkHttpClientTests.GetFreePort().ToString();
            var settings = new Dictionary<string, string>
            {
                { "connector.ucma.activedirectory.port", activeDirectory.Port.ToString() },
                { "connector.ucma.exchange.autodiscovery.urls", exchange.AutodiscoverUrl },
                { "connector.ucma.exchange.ewsurl", exchange.EwsUrl },
                { "connector.ucma.localpreferencesrepository", Path.Combine(directory, "Preferences") },
                { "connector.ucma.privatefiletransfercache", Path.Combine(directory, "FileTransferCache") },
                { "connector.ucma.custompreferencesrepository", Path.Combine(directory, "CustomPreferences") },
                { "mobile.authentication.certificatethumbprint", certificate.Thumbprint },
                { "web.authentication.certificatethumbprint", certificate.Thumbprint },
                { "mobile.identificationservice.port", sessionServicePort },
                { "mobile.sessionservice.port", sessionServicePort },
                { "mobile.socketserver.port", NetworkHttpClientTests.GetFreePort().ToString() },
                { "web.service.port", NetworkHttpClientTests.GetFreePort().ToString() }
            };
            foreach (var change in changes)
            {
                settings[change.Key] = change.Value;
            }

            Configuration = ReadShippedConfiguration(settings);
            SessionServiceUrl = Startup.GetMobileSessionServiceUrl(Configuration.Mobile);
            started.Push(startup);
            var licenses = new LicenseCollection(new ILicense[] { new MobileModuleLicense(), new WebModuleLicense(), new ApiModuleLicense(), new UnlimitedDeviceCapacityLicense(), new UnlimitedUserCapacityLicense() },
                DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1), Enumerable.Empty<ILicenseMetadata>());
            await WithinTimeout(startup.StartAsync(Configuration, () => Task.FromResult(new HostLicense(licenses, null))));
        }
    }

    /// <summary>
    ///     A mobile client's end of the WebSocket: it sends requests as JSON frames, numbering them, and keeps every
    ///     frame the back end sends.
    /// </summary>
    internal sealed class MobileClient : IDisposable
    {
        private readonly ClientWebSocket socket = new ClientWebSocket();

        private readonly BlockingCollection<string> frames = new BlockingCollection<string>();

        private readonly List<string> received = new List<string>();

        private int requestId;

        private int synchronizationId = 1;

        private Task reading;

        private MobileClient()
        {
        }

        public static async Task<MobileClient> ConnectAsync(Uri uri)
        {
            var client = new MobileClient();
            await BackEnd.WithinTimeout(client.socket.ConnectAsync(uri, CancellationToken.None));
            client.reading = Task.Run(client.ReadAsync);
            return client;
        }

        /// <summary>
        ///     Sends a request of the given type with the given JSON members (after its type and request ID).
        /// </summary>
        public Task SendAsync(string type, string members)
        {
            var frame = "{\"$type\":\"" + type + "\",\"incomingRequestId\":" + Interlocked.Increment(ref requestId) + (members.Length > 0 ? "," + members : string.Empty) + "}";
            return socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(frame)), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        /// <summary>
        ///     Sends a plain text message to a chat.
        /// </summary>
        public Task SendMessageAsync(string chatId, string text)
        {
            return SendAsync("SendMessageRequest", "\"chatId\":\"" + chatId + "\",\"content\":{\"$type\":\"MessageContent\",\"body\":[{\"$type\":\"PlainTextMessagePart\"," +
                "\"text\":\"" + text + "\"}],\"isAlert\":false}");
        }

        /// <summary>
        ///     Subscribes to one of the client's screens (a chat's conversation, a user's info), as a client does before it
        ///     shows it.
        /// </summary>
        public Task SubscribeAsync(string screenType, string chatId)
        {
            return SendAsync("ChangeSubscriptionRequest", "\"subscriptionUpdate\":{\"$type\":\"SubscriptionUpdate\",\"added\":[{\"$type\":\"DeviceScreenIdentifier\"," +
                "\"screenType\":\"" + screenType + "\",\"chatId\":\"" + chatId + "\"}],\"removed\":[],\"clear\":false},\"synchronizationId\":" + Interlocked.Increment(ref synchronizationId));
        }

        /// <summary>
        ///     The first frame received that meets the condition, waiting for it as long as the timeout allows and the
        ///     connection is open.
        /// </summary>
        public Task<string> ReceiveAsync(Func<string, bool> condition)
        {
            return Task.Run(() =>
            {
                var match = received.FirstOrDefault(condition);
                var end = DateTime.UtcNow + BackEnd.Timeout;
                while (match == null && frames.TryTake(out var frame, end - DateTime.UtcNow < TimeSpan.Zero ? TimeSpan.Zero : end - DateTime.UtcNow))
                {
                    received.Add(frame);
                    match = condition(frame) ? frame : null;
                }

                Assert.True(match != null, "No frame met the condition; received: " + string.Join("\n", received));
                return match;
            });
        }

        /// <summary>
        ///     The ID of the client's session, from the answer to its log-on.
        /// </summary>
        public async Task<string> SessionIdAsync()
        {
            return Regex.Match(await ReceiveAsync(frame => frame.Contains("\"$type\":\"LogOnSuccessResponse\"")), "\"SessionId\":\"([^\"]+)\"").Groups[1].Value;
        }

        /// <summary>
        ///     Gets whether the back end has closed the connection (or the socket is lost).
        /// </summary>
        public bool IsClosed => socket.State != WebSocketState.Open;

        /// <summary>
        ///     Closes the connection as a client going to the background does, once the back end has answered.
        /// </summary>
        public async Task CloseAsync()
        {
            await BackEnd.WithinTimeout(socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None));
            await BackEnd.WithinTimeout(reading);
        }

        public void Dispose()
        {
            socket.Dispose();
        }

        /// <summary>
        ///     Keeps the frames the back end sends until it closes the connection; no frame comes after that.
        /// </summary>
        private async Task ReadAsync()
        {
            var buffer = new byte[256 * 1024];
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var length = 0;
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer, length, buffer.Length - length), CancellationToken.None);
                        length += result.Count;
                    }
                    while (!result.EndOfMessage);
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        frames.Add(Encoding.UTF8.GetString(buffer, 0, length));
                    }
                }
            }
            finally
            {
                frames.CompleteAdding();
            }
        }
    }
}
