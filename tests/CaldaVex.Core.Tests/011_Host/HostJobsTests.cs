namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.DirectoryServices.Protocols;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Security.Claims;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Connectors.Throttling;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Collaboration.Model.Presence;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common;
    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Configuration;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
    using CaldaVex.Core.FrontEnd.Mobile;
    using CaldaVex.Core.FrontEnd.Mobile.Session;
    using CaldaVex.Core.FrontEnd.Session;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
    using CaldaVex.Core.FrontEnd.UserServices.Session;
    using CaldaVex.Core.Host;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Transport;
    using CaldaVex.Core.Infrastructure.Exchange;
    using CaldaVex.Core.Infrastructure.Ucma50.Collaboration;
    using CaldaVex.Core.Tests.FrontEnd;
    using CaldaVex.Stubs.Ldap;
    using CaldaVex.Core.Ucma;
    using CaldaVex.Core.Ucma.ActiveDirectory;
    using CaldaVex.Core.Ucma.FileTransfer;
    using CaldaVex.Core.Ucma.Identity;
    using CaldaVex.Core.Ucma.Preferences.Database;
    using CaldaVex.Core.Ucma.Runtime;
    using Microsoft.IdentityModel.Tokens;
    using Microsoft.Rtc.Collaboration;
    using Microsoft.Rtc.Collaboration.PersistentChat;
    using Microsoft.Rtc.StandIn;
    using CaldaVex.Core.Tests.Common;
    using Xunit;
    using LegacyPresenceState = CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState;
    using ILegacyConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector;
    using PresenceState = CaldaVex.Core.Collaboration.Model.Users.PresenceState;
    using ProtocolModalities = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality.SupportedModalities;
    using ProtocolPresenceState = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PresenceState;
    using ApplicationType = CaldaVex.Core.Collaboration.Connectors.ApplicationType;
    using ComposingStateChangedEventArgs = CaldaVex.Core.Collaboration.Connectors.ComposingStateChangedEventArgs;

    /// <summary>
    ///     The jobs of the back end, behind the licence gate: two users' connectors made by the host's connector
    ///     coupler over the UCMA connector factory, the UCMA 5.0 platform factory and the UCMA stand-in, with the
    ///     shipped local configuration (its Active Directory the directory stand-in on a free port), logged on with
    ///     the claims of the mobile module's log-on token and driven
    ///     through the connector calls the session model makes; mobile sessions made by the host's sessions manager
    ///     where the session path serves a job.
    /// </summary>
    [Collection("UCMA stand-in")]
    public sealed class HostJobsTests : IAsyncLifetime
    {
        private const string Alice = "sip:alice@localhost";

        private const string Bob = "sip:bob@localhost";

        private const string Carol = "sip:carol@localhost";

        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private readonly StandInServer server = StandInServer.Reset();

        private readonly DirectoryServer activeDirectory = new DirectoryServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "directory.ldif"), 0);

        private readonly HostConfiguration configuration;

        private readonly string directory = Path.Combine(Path.GetTempPath(), "cvx-host-jobs-" + Guid.NewGuid().ToString("N"));

        private readonly List<IDisposable> started = new List<IDisposable>();

        private ConnectorCouplerFactory coupler;

        private CoupledConnector<ILegacyConnector, IShimmableConnector> alice;

        private CoupledConnector<ILegacyConnector, IShimmableConnector> bob;

        private UserServicesSessionsManager sessionsManager;

        public HostJobsTests()
        {
            started.Add(activeDirectory);
            configuration = ReadShippedConfiguration(new Dictionary<string, string> { { "connector.ucma.activedirectory.port", activeDirectory.Port.ToString() } });
        }

        public async Task InitializeAsync()
        {
            server.PersistentChatPoolUri = configuration.Ucma.LookupServerAddress;
            server.SeedUser(Alice, "Alice", password: "Alice-Pa55");
            server.SeedUser(Bob, "Bob", password: "Bob-Pa55");
            server.SeedUser(Carol, "Carol", password: "Carol-Pa55");

            coupler = await BuildConnectorCouplerAsync();
            alice = await LogOnAsync(Alice);
            bob = await LogOnAsync(Bob);
        }

        public Task DisposeAsync()
        {
            foreach (var part in Enumerable.Reverse(started))
            {
                part.Dispose();
            }

            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }

            return Task.CompletedTask;
        }

        [Fact]
        public async Task MobileLogOnWithUserNameAndPasswordOpensASessionOnTheServer()
        {
            var carol = await OpenSessionAsync("carol@localhost");

            var response = await Eventually(() => carol.Connection.Sent.OfType<LogOnSuccessResponse>().FirstOrDefault());
            Assert.Equal(Carol, response.LoggedInUserId);
            Assert.Contains("\"LoggedInUserId\":\"sip:carol@localhost\"", new JsonClientProtocolCodec().EncodeResponse(response));
        }

        [Fact]
        public async Task MessageSentThroughASessionReachesTheOtherUser()
        {
            var carol = (await OpenSessionAsync("carol@localhost")).Connection;
            await Eventually(() => carol.Sent.OfType<LogOnSuccessResponse>().FirstOrDefault());
            var received = Next<MessageReceivedEventArgs>(h => bob.Connector.MessageReceived += h);
            AcceptChatRequests(bob);

            carol.Receive(new OpenPrivateChatRequest(2, Bob));
            carol.Receive(new SendMessageRequest(3, Bob, Text("hello bob")));

            var message = await WithinTimeout(received);
            Assert.Equal(Carol, message.ChatId);
            Assert.Equal("hello bob", ((PlainTextMessagePart)message.Message.Content.Body.Single()).Text);
        }

        /// <summary>
        ///     A mobile session is sent a room's updates through the subscription of the room's conversation screen,
        ///     as for every room; no global subscription of a mobile session covers rooms.
        /// </summary>
        [Fact]
        public async Task RoomJoinedThroughASessionIsAnsweredAndRelaysAMemberMessage()
        {
            var room = server.SeedRoom("Release", "Release planning", new[] { Alice, Carol }).ToString();
            await WithinTimeout(alice.Connector.JoinGroupAsync(room));
            var carol = (await OpenSessionAsync("carol@localhost")).Connection;
            await Eventually(() => carol.Sent.OfType<LogOnSuccessResponse>().FirstOrDefault());

            carol.Receive(new ChangeSubscriptionRequest(2, new SubscriptionUpdate(new[] { new DeviceScreenIdentifier(DeviceScreenType.ChatRoomConversationScreen, room) }, new ISubscriptionDefinition[0], false), 1));
            carol.Receive(new JoinGroupRequest(3, room, "Release"));

            await Eventually(() => carol.Sent.OfType<GroupsUpdatesResponse>().SelectMany(r => r.GroupUpdates[room]).OfType<JoinedStateUpdate>().FirstOrDefault(u => u.JoinedState == JoinedState.Joined));
            await WithinTimeout(alice.Connector.SendMessageAsync(room, Text("build is green")));
            await Eventually(() => carol.Sent.OfType<MessagesResponse>().FirstOrDefault(r => r.ChatId == room && r.Messages.Any()));
        }

        [Theory]
        [InlineData("eve@localhost", "Eve-Pa55")]
        [InlineData("carol@localhost", "Alice-Pa55")]
        public async Task SessionOfAnUnknownUserOrWithAWrongPasswordEndsWithoutLoggingOn(string userName, string password)
        {
            var session = await OpenSessionAsync(userName, password);

            Assert.True(SpinWait.SpinUntil(() => !sessionsManager.HasSession(session.SessionId), Timeout));
            Assert.Empty(session.Connection.Sent.OfType<LogOnSuccessResponse>());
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
        public async Task MessageSentByOneUserReachesTheOther()
        {
            var received = Next<MessageReceivedEventArgs>(h => bob.Connector.MessageReceived += h);
            AcceptChatRequests(bob);
            alice.Connector.OpenChat(Bob);

            await WithinTimeout(alice.Connector.SendMessageAsync(Bob, Text("hello bob")));

            var message = await WithinTimeout(received);
            Assert.Equal(Alice, message.ChatId);
            Assert.Equal("hello bob", ((PlainTextMessagePart)message.Message.Content.Body.Single()).Text);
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
            var carol = (await OpenSessionAsync("carol@localhost")).Connection;
            await Eventually(() => carol.Sent.OfType<LogOnSuccessResponse>().FirstOrDefault());
            var busy = Next<UserMetadataReceivedEventArgs>(h => bob.Connector.UserMetadataReceived += h,
                e => e.Update.UserId == Carol && e.Update.Metadata.OfType<PresenceStateMetadata>().Any(m => m.PresenceState == PresenceState.Busy));
            await WithinTimeout(bob.Connector.SubscribeUsersAsync(new[] { Carol }, SubscriptionMode.Transient));

            carol.Receive(new SetPresenceRequest(2, ProtocolPresenceState.Busy));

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
        public async Task RoomMessageReachesTheOtherMember()
        {
            var room = server.SeedRoom("Release", "Release planning", new[] { Alice, Bob }).ToString();
            await WithinTimeout(alice.Connector.JoinGroupAsync(room));
            await WithinTimeout(bob.Connector.JoinGroupAsync(room));
            var received = Next<MessageReceivedEventArgs>(h => bob.Connector.MessageReceived += h, e => e.ChatId == room);

            await WithinTimeout(alice.Connector.SendMessageAsync(room, Text("build is green")));

            Assert.Equal("build is green", ((PlainTextMessagePart)(await WithinTimeout(received)).Message.Content.Body.Single()).Text);
        }

        [Fact]
        public async Task RoomFileUploadedByOneMemberIsDownloadedWholeByAnother()
        {
            var content = Enumerable.Range(0, 150000).Select(i => (byte)(i * 7)).ToArray();
            ServeFileStoreOnAFreePort();
            var room = server.SeedRoom("Release", "Release planning", new[] { Alice, Bob }).ToString();
            await WithinTimeout(alice.Connector.JoinGroupAsync(room));
            await WithinTimeout(bob.Connector.JoinGroupAsync(room));

            var uploaded = await WithinTimeout(alice.Connector.UploadFileAsync("plan.bin", room, new MemoryStream(content)));

            Assert.Equal(content, await ReadContentAsync(await WithinTimeout(bob.Connector.DownloadFileAsync(uploaded.FileId, room))));
        }

        [Fact]
        public async Task FileUploadedToARoomThroughTheFileTransferServiceIsDownloadedThroughIt()
        {
            ServeFileStoreOnAFreePort();
            var room = server.SeedRoom("Release", "Release planning", new[] { Carol }).ToString();
            var (sessionId, url) = await OpenSessionBehindFileTransferServiceAsync();
            using (var client = new HttpClient())
            {
                var uploaded = await UploadAsync(client, url + "UploadFile?SessionId=" + sessionId + "&ChatId=" + Uri.EscapeDataString(room) + "&FileName=plan.txt", "release plan");
                var fileId = Regex.Match(await uploaded.Content.ReadAsStringAsync(), "\"FileId\":\"([^\"]+)\"").Groups[1].Value;

                var token = FileTransferServiceTests.FileDownloadTokens.CreateFileDownloadToken(room, fileId);
                var downloaded = await client.GetAsync(url + "DownloadFileAttachment?filetoken=" + token + "&filedownloadsessionid=" + sessionsManager.GetSession(sessionId).FileDownloadSessionId);

                Assert.Equal("release plan", await downloaded.Content.ReadAsStringAsync());
                Assert.Equal("\"plan.txt\"", downloaded.Content.Headers.ContentDisposition.FileName);
            }
        }

        [Fact]
        public async Task UploadToAChatThatTakesNoFilesIsRefusedAsAnUnknownRecipient()
        {
            var (sessionId, url) = await OpenSessionBehindFileTransferServiceAsync();
            using (var client = new HttpClient())
            {
                var uploaded = await UploadAsync(client, url + "UploadFile?sessionid=" + sessionId + "&chatid=ucma-multiparty:team&filename=plan.txt", "release plan");

                Assert.Equal(HttpStatusCode.BadRequest, uploaded.StatusCode);
                Assert.Contains("\"Description\":\"RecipientNotFound\"", await uploaded.Content.ReadAsStringAsync());
            }
        }

        [Fact]
        public async Task MultipartyChatRelaysAMessageToTheInvitedUser()
        {
            var invited = Next<MultipartyChatInvitationReceivedEventArgs>(h => bob.Connector.MultipartyChatInvitationReceived += h);
            var chatId = alice.Connector.CreateMultipartyChatId();
            await WithinTimeout(alice.Connector.CreateMultipartyChatAsync(chatId, new[] { Bob }, "team"));
            var invitation = await WithinTimeout(invited);
            var received = Next<MessageReceivedEventArgs>(h => bob.Connector.MessageReceived += h);
            await WithinTimeout(bob.Connector.JoinMultipartyChatAsync(invitation.MultipartyChatId));

            await WithinTimeout(alice.Connector.SendMessageAsync(chatId, Text("welcome")));

            Assert.Equal("welcome", ((PlainTextMessagePart)(await WithinTimeout(received)).Message.Content.Body.Single()).Text);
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
        public async Task PreferencesSavedAreLoadedAgain()
        {
            await WithinTimeout(alice.Connector.SaveCustomPreferencesAsync(new Dictionary<string, string> { { "mobile.preferences", "{\"v\":1}" } }));

            var loaded = await WithinTimeout((await LogOnAsync(Alice)).Connector.LoadCustomPreferencesAsync(new[] { "mobile.preferences" }, true));

            Assert.Equal("{\"v\":1}", loaded["mobile.preferences"]);
        }

        [Fact]
        public async Task LogOffSignsTheUserOut()
        {
            bob.Connector.OpenChat(Alice);

            await WithinTimeout(alice.Connector.LogOffAsync());

            await Assert.ThrowsAsync<MessageSendException>(() => WithinTimeout(bob.Connector.SendMessageAsync(Alice, Text("still there?"))));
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

        /// <summary>
        ///     Starts the UCMA platform and builds the connector coupler as the host's steps 3 and 4 do.
        /// </summary>
        private async Task<ConnectorCouplerFactory> BuildConnectorCouplerAsync()
        {
            var ucma = configuration.Ucma;
            var modalities = SupportedModalities.InstantMessaging | SupportedModalities.Multiparty | SupportedModalities.GroupChat | SupportedModalities.PrivateFileTransfer;
            var noLocatorFlags = LdapConnectionFactory.NoLocatorFlags;
            var ldapConnectionFactory = new LdapConnectionFactory();
            var searcher = new LdapConnectionActiveDirectorySearcher(ldapConnectionFactory, new ScheduledTaskTimerFactory(), TimeSpan.FromMinutes(5),
                OperationMonitor.EmptyOperationMonitor, OperationMonitor.EmptyOperationMonitor, ucma.ActiveDirectoryServerName, ucma.ActiveDirectoryServerPort,
                ucma.ActiveDirectoryTimeout, noLocatorFlags, ucma.ActiveDirectoryNamingContext);
            started.Add(searcher);
            var identitySettings = new IdentityInitializationSettings(
                new LdapAuthenticationManager(ldapConnectionFactory, ucma.ActiveDirectoryServerName, ucma.ActiveDirectoryServerPort, ucma.ActiveDirectoryTimeout, noLocatorFlags),
                new ActiveDirectorySipAddressRetriever(searcher, ucma.ActiveDirectorySearchFilterTemplate, OperationMonitor.EmptyOperationMonitor, CaldaVex.Core.Host.Data.Configuration.Ucma.ActiveDirectoryConstants.SipAddressPropertyName),
                new ActiveDirectoryTopologyProvider(ldapConnectionFactory, ucma.ActiveDirectoryServerName, ucma.ActiveDirectoryServerPort, ucma.ActiveDirectoryTimeout, noLocatorFlags),
                new ActiveDirectorySidProvider(searcher))
            {
                DefaultDomainName = ucma.ActiveDirectoryDefaultDomain
            };
            var settings = new UntrustedClientPlatformInitializationSettings(modalities, new EmptyExecutionContext(), ucma.IsUntrustedConnectionTransportSecurityDisabled, AuthenticationProtocols.Ntlm, identitySettings)
            {
                IsUcmaAssemblyVersionValidationDisabled = bool.Parse(configuration["connector.ucma.platform.versionvalidation.disabled"]),
                IsSetUserPhotoEnabled = configuration.General.IsSetUserPhotoEnabled,
                IdleStateTransitionDelay = ucma.IdleSessionTimeout,
                AwayStateTransitionDelay = ucma.AwaySessionTimeout,
                DeclineIncomingCallsWhileAway = ucma.DeclineIncomingConversationsWhileAway
            };
            var ucmaConnectorFactory = new UnwrappableUcmaConnectorFactory<LocalEndpoint, PersistentChatEndpoint>(
                new CollaborationPlatformFactory(), new ClaimsTransformationPipelineFactory(), new PerformanceCounterBundle(), TimestampProvider.Instance, new GuidUniqueIdProvider());
            started.Add(ucmaConnectorFactory);
            await WithinTimeout(ucmaConnectorFactory.InitializeAsync(settings, new MobileModuleConfigurationDependencyPolicy().ExpectedIdentityClaimTypes));

            var fileTransferRepository = new FileTransferRepository(new FileUtilities(), Directory.CreateDirectory(Path.Combine(directory, ucma.PrivateFileTransferCacheDirectory)).FullName);
            fileTransferRepository.Initialize();
            started.Add(fileTransferRepository);
            var endpointSettings = new GroupChatEnabledEndpointConnectionSettings(ucma.ServerName, ucma.ServerPort,
                new GroupChatServerAddressSettings(new[] { new Uri(ucma.LookupServerAddress) }.ToList()), searcher)
            {
                FileTransferRepository = fileTransferRepository,
                LocalPreferencesRepository = new LocalPreferencesRepository(new FileUtilities(), new GuidUniqueIdProvider(), Path.Combine(directory, ucma.LocalPreferencesRepositoryDirectory)),
                ExchangeServicesUrlProvider = new StaticExchangeServicesUrlProvider(ucma.ExchangeWebServicesUrl)
            };
            var scheduler = new SchedulerService(Enumerable.Empty<ITimerWheel>(), new ThreadPoolNativeImmediateScheduler(new StaticNativeExecutionContextPolicy(new EmptyExecutionContext())));
            ServiceLocator.Instance = new SimpleServiceLocator();
            ServiceLocator.Instance.RegisterObjectForType<ISchedulerService>(scheduler);
            return new ConnectorCouplerFactory(
                (applicationType, connectorModalities, preferences, deviceType) => ucmaConnectorFactory.Create(applicationType, endpointSettings, connectorModalities, preferences, deviceType, new EmptyExecutionContext(), scheduler),
                Startup.CreateThrottlingDecorators(configuration.General),
                ucmaConnectorFactory.Capabilities,
                new LegacyStaticConnectorCapabilities(Enum.GetValues(typeof(LegacyPresenceState)).Cast<LegacyPresenceState>().ToList(), false),
                ucmaConnectorFactory.IdentityConnector,
                TimestampProvider.Instance,
                StopwatchFactory.Instance,
                new EmptyExecutionContext());
        }

        /// <summary>
        ///     Creates a mobile user's connector through the host's coupler, without a transformation (as the agent
        ///     connection manager asks for its connectors); its session already passed the licence gate of log-on.
        /// </summary>
        private CoupledConnector<ILegacyConnector, IShimmableConnector> CreateConnector()
        {
            var coupled = coupler.CreateCoupledConnector<object>(ApplicationType.User, SupportedModalities.InstantMessaging | SupportedModalities.Multiparty | SupportedModalities.GroupChat | SupportedModalities.PrivateFileTransfer,
                SupportedPreferences.Contacts | SupportedPreferences.Groups, ClientDeviceType.Mobile, "Mobile", null, AlwaysCompliantGlobalLicenseEnforcementPolicy.Instance).Connector;
            started.Add(coupled.Connector);
            return coupled;
        }

        /// <summary>
        ///     Opens a mobile session for Carol and the mobile file transfer service of the sessions on a free port.
        /// </summary>
        private async Task<(string SessionId, string Url)> OpenSessionBehindFileTransferServiceAsync()
        {
            var carol = await OpenSessionAsync("carol@localhost");
            await Eventually(() => carol.Connection.Sent.OfType<LogOnSuccessResponse>().FirstOrDefault());
            started.Add(FileTransferServiceTests.OpenFileTransferService(sessionsManager, out var url));
            return (carol.SessionId, url);
        }

        private static Task<HttpResponseMessage> UploadAsync(HttpClient client, string url, string text)
        {
            var content = new StringContent(text);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return client.PostAsync(url, content);
        }

        /// <summary>
        ///     Points the stand-in's persistent chat file store at a free loopback port.
        /// </summary>
        private void ServeFileStoreOnAFreePort()
        {
            server.PersistentChatFileStoreUri = new Uri("http://localhost:" + NetworkHttpClientTests.GetFreePort() + "/PersistentChat/MGCWebService.asmx");
        }

        /// <summary>
        ///     Builds the mobile module's sessions manager as the host's step 5 does, with the session licence policy of
        ///     a licence without a device limit.
        /// </summary>
        private UserServicesSessionsManager CreateMobileSessionsManager()
        {
            var sessionFactory = MobileSessionFactoryProvider.GetSessionFactory(coupler, new DataContractJsonRepositoryTranslator(), new InMemoryCounter("Mobile incoming events"),
                new AsynchronousScheduledTaskQueuePolicy(true, (exception, task) => { }, new EmptyExecutionContext()), TimestampProvider.Instance,
                FileTransferServiceTests.FileDownloadTokens, FileTransferServiceTests.PhotoTokens, ClientDeviceType.Mobile, "Mobile", PushMessageMetadataGenerationMode.ChatName, new ImageThumbnailFormatPolicy(), new SessionClientRequestValidatorFactory());
            var poolManager = new LocalPoolManager();
            poolManager.Initialize();
            started.Add(poolManager);
            var sessionsManager = new UserServicesSessionsManager(new UserServicesSessionsCache(new InMemoryCounter("Mobile sessions")), sessionFactory, poolManager, new GuidUniqueIdProvider(), new GuidUniqueIdProvider(),
                new DefaultAsyncOperationBuffer(), new DisabledSessionExpirationStrategy<IUserServicesSession>(), new UnlimitedSessionLicenseEnforcementPolicy(), new UserServicesSessionsManagerAsyncOperationFactory(),
                "Mobile", "http://localhost/", "http://localhost/", false, false, false);
            started.Add(sessionsManager);
            return sessionsManager;
        }

        /// <summary>
        ///     Logs a mobile client on as the log-on concierge does once the licence step is passed: the sessions manager
        ///     creates a session for the claims of the client's log-on token (user name and password), which then logs on.
        /// </summary>
        private async Task<(string SessionId, RecordingConnection Connection)> OpenSessionAsync(string userName, string password = null)
        {
            sessionsManager = sessionsManager ?? CreateMobileSessionsManager();
            var connection = new RecordingConnection();
            connection.Open();
            var sessionId = await WithinTimeout(sessionsManager.CreateSessionAsync(Identity(userName, password), new LogOnRequestData(ProtocolPresenceState.Available, ProtocolModalities.InstantMessaging | ProtocolModalities.GroupChat, 1),
                new GenericDeviceIdentifier(userName), null, null, connection, null));
            return (sessionId, connection);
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

        private static async Task WithinTimeout(Task task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(Timeout)));
            await task;
        }

        private static async Task<T> WithinTimeout<T>(Task<T> task)
        {
            await WithinTimeout((Task)task);
            return await task;
        }
    }
}
