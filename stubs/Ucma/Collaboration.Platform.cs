// Stand-in for Microsoft UCMA 5.0's collaboration platform and endpoints (namespace Microsoft.Rtc.Collaboration):
// CollaborationPlatform, its settings, LocalEndpoint/UserEndpoint/ApplicationEndpoint. Endpoints register by SIP URI
// with the in-process stand-in server (Microsoft.Rtc.StandIn.StandInServer) instead of a Skype for Business pool.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Collaboration.ContactsGroups;
using Microsoft.Rtc.Collaboration.Presence;
using Microsoft.Rtc.Internal.Collaboration;
using Microsoft.Rtc.Signaling;
using Microsoft.Rtc.StandIn;

namespace Microsoft.Rtc.Collaboration
{
    public enum CapabilitySupport { Unsupported, Supported }

    [Flags]
    public enum InstantMessagingFormat
    {
        Plain = 1, Html = 2, Rtf = 4, Xml = 8, Ms_Text = 16, All = Plain | Html | Rtf | Xml | Ms_Text, PublishDisplayNotificationState = 32,
        RelayClientRequestIds = 64, RelayProgress = 128, RelayProvisionalDeliveryStatus = 256
    }

    public enum TrustedDomainMode { CommunicationServer, Other }

    public enum LocalEndpointState { Established, Establishing, Terminated, Terminating, Idle, Reestablishing }

    public enum LocalEndpointStateTransitionReason { None, TooManyActiveEndpoints, OwnerDisabledOrRemoved, RegistrationRefreshSucceeded, RegistrationRefreshFailed, ServerDiscoveryFailed }

    /// <summary>The platform settings; the stand-in server needs none of the values their constructors take.</summary>
    public abstract class PlatformSettingsBase
    {
        public bool DefaultAudioVideoProviderEnabled { get; set; } = true;
    }

    public class ServerPlatformSettings : PlatformSettingsBase
    {
        public ServerPlatformSettings(string applicationUserAgent, string localhost, int port, string gruu, X509Certificate certificate)
        {
        }
    }

    public class ProvisionedApplicationPlatformSettings : PlatformSettingsBase
    {
        public ProvisionedApplicationPlatformSettings(string applicationUserAgent, string applicationId)
        {
        }
    }

    public class ClientPlatformSettings : PlatformSettingsBase
    {
        public ClientPlatformSettings(string applicationUserAgent, SipTransportType transport)
        {
        }
    }

    /// <summary>Instant messaging options of a platform.</summary>
    public class InstantMessagingSettings
    {
        public InstantMessagingFormat SupportedFormats { get; set; } = InstantMessagingFormat.All;
        public CapabilitySupport ToastFormatSupport { get; set; }
        public int ComposingTimeoutValue { get; set; } = 15;
    }

    public class TrustedDomain
    {
        public TrustedDomain(string domainName, TrustedDomainMode domainMode)
        {
            DomainName = domainName;
            DomainMode = domainMode;
        }

        public string DomainName { get; }
        public TrustedDomainMode DomainMode { get; }
    }

    public static class UnhandledExceptionManager
    {
        /// <summary>Asked whether an exception thrown by a thread-pool callback of the platform may be ignored.</summary>
        public static Func<Exception, Delegate, object, bool> VerifyAndIgnoreUnhandledThreadPoolException { get; set; }

        /// <summary>True when the hook is set and says to ignore what <paramref name="callback"/> threw.</summary>
        internal static bool Ignores(Exception exception, Delegate callback, object state)
        {
            Func<Exception, Delegate, object, bool> verify = VerifyAndIgnoreUnhandledThreadPoolException;
            return verify != null && verify(exception, callback, state);
        }
    }

    public class CollaborationPlatform
    {
        private readonly object syncRoot = new object();
        private readonly List<object> extensions = new List<object>();
        private readonly HashSet<string> removedExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<LocalEndpoint> endpoints = new List<LocalEndpoint>();

        public CollaborationPlatform(ServerPlatformSettings settings) : this((PlatformSettingsBase)settings)
        {
            ConnectionManager = new RealTimeServerConnectionManager();
        }

        public CollaborationPlatform(ProvisionedApplicationPlatformSettings settings) : this((PlatformSettingsBase)settings)
        {
            ConnectionManager = new RealTimeServerConnectionManager();
        }

        public CollaborationPlatform(ClientPlatformSettings settings) : this((PlatformSettingsBase)settings)
        {
            ConnectionManager = new RealTimeConnectionManager();
        }

        private CollaborationPlatform(PlatformSettingsBase settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            Server = StandInServer.Current;
        }

        public SipAuthenticationProtocols AllowedAuthenticationProtocol { get; set; } = SipAuthenticationProtocols.Ntlm | SipAuthenticationProtocols.Kerberos;
        public RealTimeConnectionManager ConnectionManager { get; }
        public InstantMessagingSettings InstantMessagingSettings { get; } = new InstantMessagingSettings();

        /// <summary>True between the end of startup and the start of shutdown.</summary>
        public bool IsStarted { get; private set; }
        internal StandInServer Server { get; }

        public IAsyncResult BeginStartup(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                lock (syncRoot)
                {
                    if (IsStarted)
                    {
                        throw new InvalidOperationException("The platform has already been started.");
                    }
                    IsStarted = true;
                }
            }, userCallback, state);
        }

        public void EndStartup(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginShutdown(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                List<LocalEndpoint> toTerminate;
                lock (syncRoot)
                {
                    IsStarted = false;
                    toTerminate = new List<LocalEndpoint>(endpoints);
                }
                foreach (LocalEndpoint endpoint in toTerminate)
                {
                    endpoint.TerminateCore();
                }
            }, userCallback, state);
        }

        public void EndShutdown(IAsyncResult result) => Apm.End(result);

        public ReadOnlyCollection<TrustedDomain> GetTrustedDomains() => new ReadOnlyCollection<TrustedDomain>(new List<TrustedDomain>());

        public void RegisterPlatformExtension(CallFactory callFactory) => AddExtension(callFactory);

        public void RegisterPlatformExtension(MediaProviderFactory mediaProviderFactory) => AddExtension(mediaProviderFactory);

        /// <summary>Removes the built-in extension of a kind ("CallFactory", "MediaProviderFactory", ...) for a media type.</summary>
        public void UnregisterPlatformExtension(string extensionType, string mediaType)
        {
            lock (syncRoot)
            {
                removedExtensions.Add(extensionType + "/" + mediaType);
            }
        }

        internal bool IsBuiltInExtensionRemoved(string extensionType, string mediaType)
        {
            lock (syncRoot)
            {
                return removedExtensions.Contains(extensionType + "/" + mediaType);
            }
        }

        /// <summary>The registered call factory that makes calls of <paramref name="mediaType"/>, or null.</summary>
        internal CallFactory FindCallFactory(string mediaType) => FindExtension<CallFactory>(factory => factory.MediaTypes.Contains(mediaType));

        /// <summary>The registered factory of media providers for <paramref name="mediaType"/>, or null.</summary>
        internal MediaProviderFactory FindMediaProviderFactory(string mediaType) => FindExtension<MediaProviderFactory>(factory => factory.MediaTypes.Contains(mediaType));

        private T FindExtension<T>(Func<T, bool> serves) where T : class
        {
            lock (syncRoot)
            {
                return extensions.OfType<T>().FirstOrDefault(serves);
            }
        }

        internal void AddEndpoint(LocalEndpoint endpoint)
        {
            lock (syncRoot)
            {
                endpoints.Add(endpoint);
            }
        }

        internal void RemoveEndpoint(LocalEndpoint endpoint)
        {
            lock (syncRoot)
            {
                endpoints.Remove(endpoint);
            }
        }

        private void AddExtension(object extension)
        {
            if (extension == null)
            {
                throw new ArgumentNullException(nameof(extension));
            }
            lock (syncRoot)
            {
                extensions.Add(extension);
            }
        }
    }

    public class LocalEndpointStateChangedEventArgs : EventArgs
    {
        internal LocalEndpointStateChangedEventArgs(LocalEndpointState previousState, LocalEndpointState state, LocalEndpointStateTransitionReason reason)
        {
            PreviousState = previousState;
            State = state;
            Reason = reason;
        }

        public LocalEndpointState PreviousState { get; }
        public LocalEndpointState State { get; }
        public LocalEndpointStateTransitionReason Reason { get; }
    }

    public class PersistentChatConfiguration
    {
        internal PersistentChatConfiguration(bool isPersistentChatEnabled, string defaultPersistentChatUri, IEnumerable<string> persistentChatUris)
        {
            IsPersistentChatEnabled = isPersistentChatEnabled;
            DefaultPersistentChatUri = defaultPersistentChatUri;
            PersistentChatUris = new ReadOnlyCollection<string>(new List<string>(persistentChatUris));
        }

        public bool IsPersistentChatEnabled { get; }
        public string DefaultPersistentChatUri { get; }
        public IEnumerable<string> PersistentChatUris { get; }
    }

    public class ProvisioningData
    {
        internal ProvisioningData(PersistentChatConfiguration persistentChatConfiguration)
        {
            PersistentChatConfiguration = persistentChatConfiguration;
        }

        public PersistentChatConfiguration PersistentChatConfiguration { get; }
    }

    /// <summary>Settings of a user endpoint: the SIP URI it registers as.</summary>
    public class UserEndpointSettings
    {
        public UserEndpointSettings(string ownerUri)
        {
            OwnerUri = ownerUri ?? throw new ArgumentNullException(nameof(ownerUri));
        }

        public string OwnerUri { get; }
        public string OwnerDisplayName { get; set; }
        public NetworkCredential Credential { get; set; }
    }

    /// <summary>Settings of a trusted application endpoint.</summary>
    public class ApplicationEndpointSettings
    {
        public ApplicationEndpointSettings(string ownerUri)
        {
            OwnerUri = ownerUri ?? throw new ArgumentNullException(nameof(ownerUri));
        }

        public string OwnerUri { get; }
        public string OwnerDisplayName { get; set; }
    }

    /// <summary>An endpoint of the platform that registers a SIP URI with the server.</summary>
    public abstract class LocalEndpoint
    {
        private readonly object syncRoot = new object();
        private readonly Dictionary<Type, Delegate> incomingCallHandlers = new Dictionary<Type, Delegate>();
        private readonly List<Conversation> conversations = new List<Conversation>();
        private LocalEndpointState state = LocalEndpointState.Idle;

        protected LocalEndpoint(CollaborationPlatform platform, string ownerUri, string ownerDisplayName, RealTimeEndpoint innerEndpoint)
        {
            Platform = platform ?? throw new ArgumentNullException(nameof(platform));
            new SipUriParser(ownerUri); // throws for what is not a SIP URI
            OwnerUri = ownerUri;
            OwnerDisplayName = ownerDisplayName ?? platform.Server.GetDisplayName(ownerUri);
            InnerEndpoint = innerEndpoint;
            innerEndpoint.Server = platform.Server;
            LocalOwnerPresence = new LocalOwnerPresence(this);
        }

        public event EventHandler<LocalEndpointStateChangedEventArgs> StateChanged;
        public event EventHandler<ConferenceInvitationReceivedEventArgs> ConferenceInvitationReceived;

        public CollaborationPlatform Platform { get; }
        public string OwnerUri { get; }
        public string OwnerDisplayName { get; }

        public string DefaultDomain
        {
            get
            {
                string userAtHost = new SipUriParser(OwnerUri).UserAtHost;
                return userAtHost.Substring(userAtHost.IndexOf('@') + 1);
            }
        }

        public RealTimeEndpoint InnerEndpoint { get; }
        public LocalOwnerPresence LocalOwnerPresence { get; }
        public LocalEndpointPresenceServices PresenceServices => PresenceServicesCore;

        public LocalEndpointState State
        {
            get { lock (syncRoot) { return state; } }
        }

        internal StandInServer Server => Platform.Server;

        protected abstract LocalEndpointPresenceServices PresenceServicesCore { get; }

        public IAsyncResult BeginEstablish(AsyncCallback userCallback, object state)
        {
            SynchronizationContext caller = SynchronizationContext.Current;
            return Apm.Run(() =>
            {
                if (!Platform.IsStarted)
                {
                    throw new InvalidOperationException("The platform has not been started.");
                }
                Server.Authenticate(OwnerUri, (this as UserEndpoint)?.Credential);
                SetState(LocalEndpointState.Idle, LocalEndpointState.Establishing, LocalEndpointStateTransitionReason.None);
                (InnerEndpoint as SipEndpoint)?.SetRegistrationState(RegistrationState.Registering, RegistrationTransitionReason.None);
                Server.Register(this);
                Platform.AddEndpoint(this);
                (InnerEndpoint as SipEndpoint)?.SetRegistrationState(RegistrationState.Registered, RegistrationTransitionReason.None);
                SetState(LocalEndpointState.Establishing, LocalEndpointState.Established, LocalEndpointStateTransitionReason.None);
                return new SipResponseData(200, "OK", OwnerUri);
            }, result =>
            {
                // The platform subscribes to the owner's own presence once the endpoint is established, after the caller
                // has heard so (on the caller's synchronization context, if it has one, behind the continuation posted
                // there), as a server's first notification comes a round trip later: it reaches the handlers that the
                // caller attaches on establishment.
                try
                {
                    userCallback?.Invoke(result);
                }
                finally
                {
                    if (caller != null)
                    {
                        caller.Post(_ => LocalOwnerPresence.Subscribe(), null);
                    }
                    else
                    {
                        LocalOwnerPresence.Subscribe();
                    }
                }
            }, state);
        }

        public SipResponseData EndEstablish(IAsyncResult result) => Apm.End<SipResponseData>(result);

        public IAsyncResult BeginTerminate(AsyncCallback userCallback, object state) => Apm.Run(TerminateCore, userCallback, state);

        public void EndTerminate(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginGetProvisioningData(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                AssertEstablished();
                return Server.GetProvisioningData();
            }, userCallback, state);
        }

        public ProvisioningData EndGetProvisioningData(IAsyncResult result) => Apm.End<ProvisioningData>(result);

        /// <summary>The media relays of the pool; the stand-in server has none.</summary>
        public Task<MediaRelayToken> GetMediaRelayTokenAsyncInternal()
        {
            return Task.FromResult(new MediaRelayToken(new List<MediaRelay>(), "standin", "standin", 480));
        }

        public void RegisterForIncomingCall<TCall>(EventHandler<CallReceivedEventArgs<TCall>> incomingCallHandler) where TCall : Call
        {
            if (incomingCallHandler == null)
            {
                throw new ArgumentNullException(nameof(incomingCallHandler));
            }
            lock (syncRoot)
            {
                if (incomingCallHandlers.ContainsKey(typeof(TCall)))
                {
                    throw new InvalidOperationException("A handler for " + typeof(TCall).Name + " is already registered.");
                }
                incomingCallHandlers[typeof(TCall)] = incomingCallHandler;
            }
        }

        public void UnregisterForIncomingCall<TCall>(EventHandler<CallReceivedEventArgs<TCall>> incomingCallHandler) where TCall : Call
        {
            lock (syncRoot)
            {
                if (incomingCallHandlers.TryGetValue(typeof(TCall), out Delegate registered) && Equals(registered, incomingCallHandler))
                {
                    incomingCallHandlers.Remove(typeof(TCall));
                }
            }
        }

        /// <summary>True when a handler for incoming calls of <paramref name="callType"/> is registered.</summary>
        internal bool TakesCallsOf(Type callType)
        {
            lock (syncRoot)
            {
                return incomingCallHandlers.ContainsKey(callType);
            }
        }

        /// <summary>Hands an incoming call to the handler registered for its type; without one the call is declined (480).</summary>
        internal void DeliverIncomingCall(Call call, ConversationParticipant remoteParticipant, ToastMessage toastMessage, Collection<MimePartContentDescription> customMimeParts)
        {
            Delegate handler;
            lock (syncRoot)
            {
                incomingCallHandlers.TryGetValue(call.GetType(), out handler);
            }
            if (handler == null)
            {
                call.Decline(new CallDeclineOptions(480));
                return;
            }
            Type argsType = typeof(CallReceivedEventArgs<>).MakeGenericType(call.GetType());
            object args = Activator.CreateInstance(argsType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, new object[] { call, remoteParticipant, toastMessage, customMimeParts }, null);
            Server.Events.Post(() =>
            {
                try
                {
                    handler.DynamicInvoke(this, args);
                }
                catch (System.Reflection.TargetInvocationException exception)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            });
        }

        internal void OnConferenceInvitationReceived(ConferenceInvitationReceivedEventArgs args) => Server.Events.Raise(this, ConferenceInvitationReceived, args);

        internal void AssertEstablished()
        {
            if (State != LocalEndpointState.Established)
            {
                throw new InvalidOperationException("The endpoint is not established.");
            }
        }

        internal void AddConversation(Conversation conversation)
        {
            lock (syncRoot) { conversations.Add(conversation); }
        }

        internal void RemoveConversation(Conversation conversation)
        {
            lock (syncRoot) { conversations.Remove(conversation); }
        }

        /// <summary>Ends the endpoint's conversations, unregisters it and moves it to Terminated.</summary>
        internal void TerminateCore()
        {
            List<Conversation> open;
            lock (syncRoot) { open = conversations.ToList(); }
            foreach (Conversation conversation in open)
            {
                conversation.TerminateCore();
            }
            LocalEndpointState previous;
            lock (syncRoot)
            {
                previous = state;
                if (previous == LocalEndpointState.Terminated)
                {
                    return;
                }
                state = LocalEndpointState.Terminating;
            }
            Server.Events.Raise(this, StateChanged, new LocalEndpointStateChangedEventArgs(previous, LocalEndpointState.Terminating, LocalEndpointStateTransitionReason.None));
            Server.Unregister(this);
            LocalOwnerPresence.Unsubscribe();
            Platform.RemoveEndpoint(this);
            if (previous == LocalEndpointState.Established)
            {
                (InnerEndpoint as SipEndpoint)?.SetRegistrationState(RegistrationState.Unregistered, RegistrationTransitionReason.None);
            }
            lock (syncRoot)
            {
                state = LocalEndpointState.Terminated;
            }
            Server.Events.Raise(this, StateChanged, new LocalEndpointStateChangedEventArgs(LocalEndpointState.Terminating, LocalEndpointState.Terminated, LocalEndpointStateTransitionReason.None));
        }

        private void SetState(LocalEndpointState expected, LocalEndpointState next, LocalEndpointStateTransitionReason reason)
        {
            lock (syncRoot)
            {
                if (state != expected)
                {
                    throw new InvalidOperationException("The endpoint is in state " + state + ", not " + expected + ".");
                }
                state = next;
            }
            Server.Events.Raise(this, StateChanged, new LocalEndpointStateChangedEventArgs(expected, next, reason));
        }
    }

    /// <summary>An endpoint that signs in as a user.</summary>
    public class UserEndpoint : LocalEndpoint
    {
        public UserEndpoint(CollaborationPlatform platform, UserEndpointSettings settings)
            : base(platform, settings?.OwnerUri, settings?.OwnerDisplayName, new SipEndpoint())
        {
            Credential = settings?.Credential;
            PresenceServices = new UserEndpointPresenceServices(this);
            ContactGroupServices = new ContactGroupServices(this);
            ConferenceServices = new ConferenceServices(this);
        }

        public new SipEndpoint InnerEndpoint => (SipEndpoint)base.InnerEndpoint;
        public new UserEndpointPresenceServices PresenceServices { get; }
        internal NetworkCredential Credential { get; }
        public ContactGroupServices ContactGroupServices { get; }
        public ConferenceServices ConferenceServices { get; }

        protected override LocalEndpointPresenceServices PresenceServicesCore => PresenceServices;
    }

    /// <summary>A trusted application endpoint.</summary>
    public class ApplicationEndpoint : LocalEndpoint
    {
        private readonly LocalEndpointPresenceServices presenceServices;

        public ApplicationEndpoint(CollaborationPlatform platform, ApplicationEndpointSettings settings)
            : base(platform, settings?.OwnerUri, settings?.OwnerDisplayName, new RealTimeEndpoint())
        {
            presenceServices = new LocalEndpointPresenceServices(this);
        }

        protected override LocalEndpointPresenceServices PresenceServicesCore => presenceServices;
    }
}
