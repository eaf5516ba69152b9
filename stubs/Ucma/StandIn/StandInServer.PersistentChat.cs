// Stand-in, in process, for the persistent chat pool of the Skype for Business server that Microsoft UCMA 5.0's
// persistent chat SDK connects to: rooms (ma-chan://domain/guid), members and managers, the messages of each room,
// preference bundles per user and file tokens (for the file store, StandInServer.FileStore.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Rtc.Chat.Endpoint.Messaging.ChatServices;
using Microsoft.Rtc.Collaboration.PersistentChat;

namespace Microsoft.Rtc.StandIn
{
    public sealed partial class StandInServer
    {
        private readonly Dictionary<string, RoomRecord> rooms = new Dictionary<string, RoomRecord>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, PersistentChatPreferenceBundle> bundles = new Dictionary<string, PersistentChatPreferenceBundle>(StringComparer.Ordinal);
        private readonly List<PersistentChatEndpoint> chatEndpoints = new List<PersistentChatEndpoint>();
        private long lastMessageId;
        private int lastInvitationId;

        /// <summary>Where file tokens send room files: the pool's file store web service, which the stand-in serves there (HTTP, loopback).</summary>
        public Uri PersistentChatFileStoreUri { get; set; } = new Uri("http://localhost:10480/PersistentChat/MGCWebService.asmx");

        internal PersistentChatServerConfiguration PersistentChatConfiguration { get; } = new PersistentChatServerConfiguration("Persistent Chat (stand-in)", 8000, 80000);

        /// <summary>Adds a room with its members (who may join and post) and managers; returns its ma-chan URI.</summary>
        public Uri SeedRoom(string name, string description, IEnumerable<string> members, IEnumerable<string> managers = null, bool isAuditorium = false, bool isFilePostAllowed = true)
        {
            var room = new RoomRecord
            {
                Uri = new Uri("ma-chan://" + (PersistentChatPoolUri == null ? "standin.local" : new Signaling.SipUriParser(PersistentChatPoolUri).UserAtHost.Split('@').Last()) + "/" + Guid.NewGuid()),
                Name = name,
                Description = description,
                IsAuditorium = isAuditorium,
                IsFilePostAllowed = isFilePostAllowed
            };
            foreach (string member in members ?? new string[0])
            {
                room.Members.Add(Normalize(member));
            }
            foreach (string manager in managers ?? new string[0])
            {
                room.Managers.Add(Normalize(manager));
                room.Members.Add(Normalize(manager));
            }
            List<Tuple<PersistentChatEndpoint, ChatRoomInvitation>> invited;
            lock (syncRoot)
            {
                rooms[room.Uri.AbsoluteUri] = room;
                foreach (string member in room.Members)
                {
                    room.Invitations[member] = ++lastInvitationId;
                }
                invited = chatEndpoints.Where(e => room.Invitations.ContainsKey(Normalize(e.LocalEndpoint.OwnerUri)))
                    .Select(e => Tuple.Create(e, new ChatRoomInvitation(room.Invitations[Normalize(e.LocalEndpoint.OwnerUri)], room.ToSnapshot(), room.Created))).ToList();
            }
            // Members connected to the pool hear of the new room at once.
            foreach (Tuple<PersistentChatEndpoint, ChatRoomInvitation> invitation in invited)
            {
                invitation.Item1.RaiseInvitation(invitation.Item2);
            }
            return room.Uri;
        }

        internal void Connect(PersistentChatEndpoint endpoint)
        {
            lock (syncRoot)
            {
                chatEndpoints.Add(endpoint);
            }
        }

        internal void Disconnect(PersistentChatEndpoint endpoint)
        {
            lock (syncRoot)
            {
                chatEndpoints.Remove(endpoint);
            }
        }

        internal bool IsPersistentChatPool(Uri uri)
        {
            string pool = PersistentChatPoolUri;
            return pool != null && string.Equals(Normalize(pool), Normalize(uri.OriginalString), StringComparison.Ordinal);
        }

        internal ReadOnlyCollection<ChatRoomSnapshot> BrowseRooms(PersistentChatEndpoint endpoint, string criteria, bool searchDescription, bool onlyMember, bool onlyManaged)
        {
            string user = Normalize(endpoint.LocalEndpoint.OwnerUri);
            lock (syncRoot)
            {
                return new ReadOnlyCollection<ChatRoomSnapshot>(rooms.Values
                    .Where(r => !onlyMember || r.Members.Contains(user))
                    .Where(r => !onlyManaged || r.Managers.Contains(user))
                    .Where(r => string.IsNullOrEmpty(criteria) || Contains(r.Name, criteria) || (searchDescription && Contains(r.Description, criteria)))
                    .Select(r => r.ToSnapshot())
                    .ToList());
            }
        }

        /// <summary>The user's invitations newer than <paramref name="lastInvitationId"/>, and the newest id.</summary>
        internal Tuple<ReadOnlyCollection<ChatRoomInvitation>, int> GetInvitations(PersistentChatEndpoint endpoint, int lastInvitationId)
        {
            string user = Normalize(endpoint.LocalEndpoint.OwnerUri);
            lock (syncRoot)
            {
                List<ChatRoomInvitation> newer = rooms.Values.Where(r => r.Invitations.TryGetValue(user, out int id) && id > lastInvitationId)
                    .Select(r => new ChatRoomInvitation(r.Invitations[user], r.ToSnapshot(), r.Created)).OrderBy(i => i.InvId).ToList();
                return Tuple.Create(new ReadOnlyCollection<ChatRoomInvitation>(newer), newer.Count == 0 ? lastInvitationId : newer.Max(i => i.InvId));
            }
        }

        internal ChatRoom GetRoom(Uri chatRoomUri)
        {
            RoomRecord room = FindRoom(chatRoomUri);
            return new ChatRoom(room.Uri, room.Name, room.Description, room.AddIn);
        }

        internal RoomRecord JoinRoom(ChatRoomSession session, Uri chatRoomUri)
        {
            RoomRecord room = FindRoom(chatRoomUri);
            List<ChatRoomSession> others;
            lock (syncRoot)
            {
                if (!room.Members.Contains(session.UserUri))
                {
                    throw new CommandFailedException("The user is not a member of " + room.Name + ".", PersistentChatErrorCode.ErrorPermission);
                }
                others = room.Sessions.ToList();
                room.Sessions.Add(session);
                room.Invitations.Remove(session.UserUri);
            }
            ChatRoomParticipant joined = ToParticipant(room, session.UserUri);
            foreach (ChatRoomSession other in others)
            {
                other.DeliverAttendance(joined, true);
            }
            return room;
        }

        internal void LeaveRoom(ChatRoomSession session)
        {
            RoomRecord room = session.Room;
            List<ChatRoomSession> others;
            lock (syncRoot)
            {
                room.Sessions.Remove(session);
                others = room.Sessions.ToList();
            }
            ChatRoomParticipant left = ToParticipant(room, session.UserUri);
            foreach (ChatRoomSession other in others)
            {
                other.DeliverAttendance(left, false);
            }
        }

        internal ReadOnlyCollection<ChatRoomParticipant> GetParticipants(RoomRecord room)
        {
            if (room == null)
            {
                return new ReadOnlyCollection<ChatRoomParticipant>(new List<ChatRoomParticipant>());
            }
            lock (syncRoot)
            {
                return new ReadOnlyCollection<ChatRoomParticipant>(room.Sessions.Select(s => s.UserUri).Distinct().Select(u => ToParticipant(room, u)).ToList());
            }
        }

        /// <summary>Stores the message and hands it to every session in the room, the sender's included.</summary>
        internal void PostMessage(ChatRoomSession session, FormattedOutboundChatMessage outbound, string rtfContent)
        {
            RoomRecord room = session.Room;
            List<ChatMessage> stored = new List<ChatMessage>();
            List<ChatRoomSession> audience;
            if (outbound.MessageContent.Length > PersistentChatConfiguration.MessageSizeLimit)
            {
                throw new CommandFailedException("The message is longer than the pool allows.", PersistentChatErrorCode.LimitExceeded);
            }
            lock (syncRoot)
            {
                var parts = new List<MessagePart>();
                if (!string.IsNullOrEmpty(outbound.StoryTitle))
                {
                    parts.Add(new MessagePartStoryTitle(outbound.StoryTitle));
                }
                parts.AddRange(outbound.Parts);
                var message = new ChatMessage(++lastMessageId, outbound.MessageContent, rtfContent, new Uri(session.UserUri), outbound.IsAlert, room.Name, room.Uri, DateTime.UtcNow, parts);
                room.Messages.Add(message);
                stored.Add(message);
                audience = room.Sessions.ToList();
            }
            foreach (ChatRoomSession member in audience)
            {
                member.Deliver(stored[0]);
            }
        }

        internal ReadOnlyCollection<ChatMessage> RecentHistory(RoomRecord room, int count)
        {
            lock (syncRoot)
            {
                return new ReadOnlyCollection<ChatMessage>(room.Messages.Skip(Math.Max(0, room.Messages.Count - count)).ToList());
            }
        }

        internal BackChatSearchReplyMessage QueryHistory(PersistentChatEndpoint endpoint, ICollection<Uri> chatRooms, ChatHistoryQueryOptions options)
        {
            var reply = new BackChatSearchReplyMessage { Results = new List<BackChatSearchReplyMessage.Result>() };
            string user = Normalize(endpoint.LocalEndpoint.OwnerUri);
            options = options ?? new ChatHistoryQueryOptions(null);
            foreach (Uri uri in chatRooms ?? new Uri[0])
            {
                RoomRecord room = FindRoom(uri);
                lock (syncRoot)
                {
                    if (!room.Members.Contains(user))
                    {
                        throw new CommandFailedException("The user is not a member of " + room.Name + ".", PersistentChatErrorCode.ErrorPermission);
                    }
                    StringComparison comparison = options.MatchCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                    List<ChatMessage> matches = room.Messages
                        .Where(m => m.MessageId > options.StartingMessageID || options.StartingMessageID == 0)
                        .Where(m => m.Timestamp >= options.DateBeginning && m.Timestamp <= options.DateEnding)
                        .Where(m => options.Authors == null || options.Authors.Count == 0 || options.Authors.Any(a => Normalize(a.OriginalString) == Normalize(m.MessageAuthor.OriginalString)))
                        .Where(m => string.IsNullOrEmpty(options.SearchText) || m.MessageContent.IndexOf(options.SearchText, comparison) >= 0)
                        .ToList();
                    if (options.SortOrderReversed)
                    {
                        matches.Reverse();
                    }
                    int limit = options.ResultLimit > 0 ? options.ResultLimit : matches.Count;
                    reply.Results.Add(new BackChatSearchReplyMessage.Result
                    {
                        ChannelName = room.Name,
                        ChannelUri = room.Uri,
                        ExceededServerLimit = matches.Count > limit,
                        SearchResultsCount = matches.Count,
                        Messages = matches.Take(limit).Select(m => new BackChatSearchReplyMessage.Message
                        {
                            MessageId = m.MessageId, Content = m.MessageContent, Rtf = m.MessageRtfContent, AuthorUri = m.MessageAuthor,
                            Alert = m.IsAlert, ChannelUri = room.Uri, OriginalTimeFromMessage = m.Timestamp
                        }).ToList()
                    });
                }
            }
            return reply;
        }

        internal PersistentChatPreferenceBundle GetPreferenceBundle(PersistentChatEndpoint endpoint, string label, int sequenceId, bool ifNewer)
        {
            lock (syncRoot)
            {
                bundles.TryGetValue(BundleKey(endpoint, label), out PersistentChatPreferenceBundle bundle);
                if (bundle == null || (ifNewer && bundle.SequenceId <= sequenceId))
                {
                    return null;
                }
                return bundle;
            }
        }

        /// <summary>
        /// Stores the bundle when its sequence id is the stored one (or it is new); returns the new sequence id. An out-of-date
        /// sequence id is refused with a message that begins with the server's sequence-ID conflict code, [124].
        /// </summary>
        internal int SetPreferenceBundle(PersistentChatEndpoint endpoint, PersistentChatPreferenceBundle bundle)
        {
            lock (syncRoot)
            {
                string key = BundleKey(endpoint, bundle.Label);
                bundles.TryGetValue(key, out PersistentChatPreferenceBundle stored);
                if (stored != null && stored.SequenceId != bundle.SequenceId)
                {
                    throw new CommandFailedException("[124] The preference bundle " + bundle.Label + " was changed meanwhile.", PersistentChatErrorCode.LimitExceeded);
                }
                int next = (stored?.SequenceId ?? 0) + 1;
                bundles[key] = new PersistentChatPreferenceBundle(bundle.Label, next, bundle.Data);
                return next;
            }
        }

        internal UserSearchReplyMessage FindUsers(string lastName, string firstName, string email)
        {
            lock (syncRoot)
            {
                List<UserSearchReplyMessage.Record> found = directory.Values
                    .Where(u => (string.IsNullOrEmpty(lastName) || Contains(u.DisplayName, lastName))
                        && (string.IsNullOrEmpty(firstName) || Contains(u.DisplayName, firstName))
                        && (string.IsNullOrEmpty(email) || Contains(u.Email, email)))
                    .Select(u => new UserSearchReplyMessage.Record { UserUri = new Uri(u.Uri), DisplayName = u.DisplayName, Email = u.Email })
                    .ToList();
                return new UserSearchReplyMessage { results = found, moreAvailable = false };
            }
        }

        /// <summary>A token for the room's files in the file store.</summary>
        internal GetFileTokenReply GetFileToken(PersistentChatEndpoint endpoint, GetFileTokenCommand command)
        {
            RoomRecord room = FindRoom(command.ChatRoomUri);
            if (command.Type == GetFileTokenCommand.Types.Write && !room.IsFilePostAllowed)
            {
                throw new CommandFailedException("Files may not be posted to " + room.Name + ".", PersistentChatErrorCode.ErrorPermission);
            }
            return IssueFileToken(new Guid(room.Uri.AbsolutePath.Trim('/')), command.Type);
        }

        private RoomRecord FindRoom(Uri chatRoomUri)
        {
            if (chatRoomUri == null)
            {
                throw new ArgumentNullException(nameof(chatRoomUri));
            }
            lock (syncRoot)
            {
                if (!rooms.TryGetValue(chatRoomUri.AbsoluteUri, out RoomRecord room))
                {
                    throw new CommandFailedException("There is no room " + chatRoomUri + ".", PersistentChatErrorCode.NoSuchNode);
                }
                return room;
            }
        }

        private ChatRoomParticipant ToParticipant(RoomRecord room, string user)
            => new ChatRoomParticipant(new Uri(user), GetDisplayName(user) ?? user, room.Managers.Contains(user));

        private static string BundleKey(PersistentChatEndpoint endpoint, string label) => Normalize(endpoint.LocalEndpoint.OwnerUri) + "|" + label;

        private static bool Contains(string text, string part) => text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>A room of the pool.</summary>
        internal sealed class RoomRecord
        {
            public Uri Uri;
            public string Name;
            public string Description;
            public bool IsAuditorium;
            public bool IsFilePostAllowed;
            public PersistentChatAddIn AddIn;
            public DateTime Created = DateTime.UtcNow;
            public readonly HashSet<string> Members = new HashSet<string>(StringComparer.Ordinal);
            public readonly HashSet<string> Managers = new HashSet<string>(StringComparer.Ordinal);
            public readonly Dictionary<string, int> Invitations = new Dictionary<string, int>(StringComparer.Ordinal);
            public readonly List<ChatRoomSession> Sessions = new List<ChatRoomSession>();
            public readonly List<ChatMessage> Messages = new List<ChatMessage>();

            public ChatRoomSnapshot ToSnapshot() => new ChatRoomSnapshot(Uri, Name, Description, Members.Count);
        }
    }
}
