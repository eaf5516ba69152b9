// Stand-in, in process, for the Skype for Business server (front end, registrar, presence, contact store and the
// persistent chat pool) that Microsoft UCMA 5.0 endpoints talk to. One instance is the "network": every platform made
// while it is StandInServer.Current sees the endpoints of the others. The first one knows the users and rooms of the
// data beside the assembly (StandInServer.Data.cs), as a host run needs; tests reset it and seed users and rooms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Signaling;

namespace Microsoft.Rtc.StandIn
{
    /// <summary>A user known to the directory of the stand-in server.</summary>
    public sealed class StandInUser
    {
        internal StandInUser(string uri, string displayName, string email, string password = null)
        {
            Uri = uri;
            DisplayName = displayName;
            Email = email;
            Password = password;
        }

        public string Uri { get; }
        public string DisplayName { get; }
        public string Email { get; }
        internal string Password { get; }
    }

    public sealed partial class StandInServer
    {
        internal const string UserAgent = "UCMA stand-in server";

        private static readonly object CurrentLock = new object();
        private static StandInServer current = Load(AppDomain.CurrentDomain.BaseDirectory);

        private readonly object syncRoot = new object();
        private readonly Dictionary<string, List<LocalEndpoint>> registry = new Dictionary<string, List<LocalEndpoint>>(StringComparer.Ordinal);
        private readonly Dictionary<string, StandInUser> directory = new Dictionary<string, StandInUser>(StringComparer.Ordinal);

        /// <summary>The server that new platforms connect to.</summary>
        public static StandInServer Current
        {
            get { lock (CurrentLock) { return current; } }
        }

        /// <summary>The SIP URI of the persistent chat pool that provisioning data names; null turns persistent chat off.</summary>
        public string PersistentChatPoolUri { get; set; } = "sip:persistentchat@standin.local";

        internal EventDispatcher Events { get; } = new EventDispatcher();

        /// <summary>Replaces the current server by an empty one and returns it.</summary>
        public static StandInServer Reset() => Replace(new StandInServer());

        /// <summary>Replaces the current server by one that knows the users and rooms of the data in <paramref name="dataDirectory"/>, and returns it.</summary>
        public static StandInServer Reset(string dataDirectory) => Replace(Load(dataDirectory));

        /// <summary>Lower-case "sip:user@host" without parameters, the key of every store.</summary>
        public static string Normalize(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return uri;
            }
            return "sip:" + new SipUriParser(uri.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) || uri.StartsWith("sips:", StringComparison.OrdinalIgnoreCase) || uri.StartsWith("tel:", StringComparison.OrdinalIgnoreCase) ? uri : "sip:" + uri).UserAtHost.ToLowerInvariant();
        }

        /// <summary>Adds a user to the directory; one seeded with a password signs in with credentials only with it.</summary>
        public StandInUser SeedUser(string uri, string displayName, string email = null, string password = null)
        {
            var user = new StandInUser(Normalize(uri), displayName, email, password);
            lock (syncRoot)
            {
                directory[user.Uri] = user;
            }
            return user;
        }

        internal string GetDisplayName(string uri)
        {
            lock (syncRoot)
            {
                return directory.TryGetValue(Normalize(uri), out StandInUser user) ? user.DisplayName : null;
            }
        }

        /// <summary>
        /// Checks the credential a user endpoint signs in with (an untrusted sign-in) against the password its user was
        /// seeded with, as the server checks it against the directory.
        /// </summary>
        internal void Authenticate(string uri, NetworkCredential credential)
        {
            lock (syncRoot)
            {
                if (credential != null && directory.TryGetValue(Normalize(uri), out StandInUser user) && user.Password != null && user.Password != credential.Password)
                {
                    throw new AuthenticationException("The credentials given for '" + uri + "' are not valid.", AuthenticationFailureReason.InvalidCredentials);
                }
            }
        }

        internal void Register(LocalEndpoint endpoint)
        {
            string key = Normalize(endpoint.OwnerUri);
            lock (syncRoot)
            {
                if (!registry.TryGetValue(key, out List<LocalEndpoint> endpoints))
                {
                    registry[key] = endpoints = new List<LocalEndpoint>();
                }
                endpoints.Add(endpoint);
                if (!directory.ContainsKey(key))
                {
                    directory[key] = new StandInUser(key, endpoint.OwnerDisplayName, null);
                }
            }
            OnRegistrationChanged(key);
        }

        internal void Unregister(LocalEndpoint endpoint)
        {
            string key = Normalize(endpoint.OwnerUri);
            lock (syncRoot)
            {
                if (registry.TryGetValue(key, out List<LocalEndpoint> endpoints))
                {
                    endpoints.Remove(endpoint);
                }
            }
            OnRegistrationChanged(key);
        }

        internal List<LocalEndpoint> GetEndpoints(string uri)
        {
            lock (syncRoot)
            {
                return registry.TryGetValue(Normalize(uri), out List<LocalEndpoint> endpoints)
                    ? endpoints.Where(e => e.State == LocalEndpointState.Established).ToList()
                    : new List<LocalEndpoint>();
            }
        }

        internal ProvisioningData GetProvisioningData()
        {
            string pool = PersistentChatPoolUri;
            return new ProvisioningData(new PersistentChatConfiguration(pool != null, pool, pool == null ? new string[0] : new[] { pool }));
        }

        /// <summary>
        /// Offers <paramref name="caller"/> to every registered endpoint of <paramref name="destinationUri"/> that takes
        /// calls of its kind. <paramref name="ringing"/> gets the calls about to ring before any of them is delivered,
        /// so that an answer cannot overtake the caller's bookkeeping.
        /// </summary>
        internal void RouteCall(Call caller, string destinationUri, ToastMessage toastMessage, Collection<MimePartContentDescription> customMimeParts, Action<List<Call>> ringing)
        {
            var offers = new List<Tuple<LocalEndpoint, Call, ConversationParticipant>>();
            Conversation callerConversation = caller.Conversation;
            foreach (LocalEndpoint endpoint in string.IsNullOrEmpty(destinationUri) ? new List<LocalEndpoint>() : GetEndpoints(destinationUri))
            {
                if (endpoint == callerConversation.Endpoint || !endpoint.TakesCallsOf(caller.GetType()))
                {
                    continue;
                }
                var conversation = new Conversation(endpoint, new ConversationSettings { Id = callerConversation.Id, Subject = callerConversation.Subject, Priority = callerConversation.Priority });
                Call callee = caller.CreateIncomingCall(conversation);
                if (callee == null)
                {
                    conversation.TerminateCore();
                    continue;
                }
                var callerParticipant = new ConversationParticipant(callerConversation.Endpoint.OwnerUri, callerConversation.Endpoint.OwnerDisplayName);
                callee.MakeIncoming(caller, callerParticipant);
                // The caller is a participant of the callee's conversation before the call rings.
                conversation.RaiseParticipantAttendance(new[] { callerParticipant }, new ConversationParticipant[0]);
                offers.Add(Tuple.Create(endpoint, callee, callerParticipant));
            }
            ringing(offers.Select(o => o.Item2).ToList());
            foreach (Tuple<LocalEndpoint, Call, ConversationParticipant> offer in offers)
            {
                offer.Item1.DeliverIncomingCall(offer.Item2, offer.Item3, toastMessage, customMimeParts);
            }
        }

        private static StandInServer Replace(StandInServer next)
        {
            lock (CurrentLock)
            {
                current.StopFileStore();
                current = next;
                return current;
            }
        }

        partial void OnRegistrationChanged(string uri);
    }
}
