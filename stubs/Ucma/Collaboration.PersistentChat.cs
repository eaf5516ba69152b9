// Stand-in for Microsoft UCMA 5.0's persistent chat SDK (namespaces Microsoft.Rtc.Collaboration.PersistentChat and
// .Management, Microsoft.Rtc.Chat.Endpoint.Messaging.ChatServices): the endpoint to a persistent chat pool, rooms,
// sessions, messages, history, preference bundles and the commands the adapter reaches by reflection. Rooms and
// messages live in the in-process stand-in server (StandInServer.SeedRoom).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Microsoft.Rtc.Chat.Endpoint.Messaging.ChatServices;
using Microsoft.Rtc.Collaboration.PersistentChat.Management;
using Microsoft.Rtc.StandIn;

namespace Microsoft.Rtc.Collaboration.PersistentChat
{
    public enum PersistentChatEndpointState { Established, Establishing, Idle, Terminated, Terminating }

    public enum ChatRoomSessionState { Idle, Established, Establishing, Terminated, Terminating }

    public enum ChatEmoticon { Smile, Frown, Cool, Laughing, Shocked, Confused, Crying, Tongue, Wink, Angry, Kissing }

    public enum PersistentChatErrorCode { UnknownServerError, CannotGetParticipantList, CommandFailed, DataCollision, DatabaseConnection, DuplicateAddinName, DuplicateRoomName, ErrorPermission, FileDownloadFailed, FileUploadFailed, InvalidArgument, InvalidFlowOfOperations, InvalidToken, LimitExceeded, MsgNotSupported, NoSuchNode, NoSuchPrincipal, NodeDisabled, NodeHierarchyViolation, PresenterNotInMemList, PrincipalsAlreadyDefined, PrincipalsNotInScope, ServerError, UnableToCreateRoom, UserNotJoined }

    [Serializable]
    public class PersistentChatException : Exception
    {
        public PersistentChatException(string message) : base(message) { }
        public PersistentChatException(string message, Exception innerException) : base(message, innerException) { }
    }

    [Serializable]
    public class ChatRoomSessionStateException : PersistentChatException
    {
        public ChatRoomSessionStateException(string message) : base(message) { }
    }

    [Serializable]
    public class ChatServerConnectionException : PersistentChatException
    {
        public ChatServerConnectionException(string message) : base(message) { }
    }

    [Serializable]
    public class CommandFailedException : PersistentChatException
    {
        public CommandFailedException(string message, PersistentChatErrorCode errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public PersistentChatErrorCode ErrorCode { get; }
    }

    public abstract class MessagePart
    {
        protected MessagePart(string displayText)
        {
            DisplayText = displayText;
        }

        public string DisplayText { get; }
    }

    public class MessagePartPlainText : MessagePart
    {
        internal MessagePartPlainText(string text) : base(text) { }
    }

    public class MessagePartStoryTitle : MessagePart
    {
        internal MessagePartStoryTitle(string title) : base(title) { }
    }

    public class MessagePartEmoticon : MessagePart
    {
        internal MessagePartEmoticon(ChatEmoticon emoticon) : base("(" + emoticon + ")") { Emoticon = emoticon; }
        public ChatEmoticon Emoticon { get; }
    }

    public class MessagePartHyperLink : MessagePart
    {
        internal MessagePartHyperLink(string displayText, Uri hyperlink) : base(displayText) { Hyperlink = hyperlink; }
        public Uri Hyperlink { get; }
    }

    public class MessagePartChatRoomLink : MessagePart
    {
        internal MessagePartChatRoomLink(string displayText, Uri chatRoomUri) : base(displayText) { ChatRoomUri = chatRoomUri; }
        public Uri ChatRoomUri { get; }
    }

    public class MessagePartFileDownloadLink : MessagePart
    {
        internal MessagePartFileDownloadLink(string fileName, Uri fileUri, string fileSizeEstimate) : base(fileName)
        {
            FileName = fileName;
            FileUri = fileUri;
            FileSizeEstimate = fileSizeEstimate;
        }

        public string FileName { get; }
        public string FileSizeEstimate { get; }
        public Uri FileUri { get; }
    }

    /// <summary>A message to post in a room, built part by part.</summary>
    public class FormattedOutboundChatMessage
    {
        private readonly List<MessagePart> parts = new List<MessagePart>();

        public FormattedOutboundChatMessage(bool isAlert, string storyTitle)
        {
            IsAlert = isAlert;
            StoryTitle = storyTitle;
        }

        public bool IsAlert { get; }
        public string StoryTitle { get; }
        public string MessageContent => string.Concat(parts.Select(p => p.DisplayText));

        internal IReadOnlyList<MessagePart> Parts => parts;

        public void AppendPlainText(string text) => parts.Add(new MessagePartPlainText(text ?? throw new ArgumentNullException(nameof(text))));

        public void AppendHyperLink(string displayText, Uri hyperlink) => parts.Add(new MessagePartHyperLink(displayText, hyperlink ?? throw new ArgumentNullException(nameof(hyperlink))));

        public void AppendChatRoomLink(ChatRoomSummary chatRoom) => parts.Add(new MessagePartChatRoomLink(chatRoom.Name, chatRoom.ChatRoomUri));

        public void AppendEmoticon(ChatEmoticon emoticon) => parts.Add(new MessagePartEmoticon(emoticon));
    }

    /// <summary>A message of a room as the server keeps it.</summary>
    public class ChatMessage
    {
        internal ChatMessage(long messageId, string messageContent, string messageRtfContent, Uri messageAuthor, bool isAlert, string chatRoomName, Uri chatRoomUri, DateTime timestamp)
            : this(messageId, messageContent, messageRtfContent, messageAuthor, isAlert, chatRoomName, chatRoomUri, timestamp, new MessagePart[] { new MessagePartPlainText(messageContent) })
        {
        }

        internal ChatMessage(long messageId, string messageContent, string messageRtfContent, Uri messageAuthor, bool isAlert, string chatRoomName, Uri chatRoomUri, DateTime timestamp, IEnumerable<MessagePart> parts)
        {
            MessageId = messageId;
            MessageContent = messageContent;
            MessageRtfContent = messageRtfContent;
            MessageAuthor = messageAuthor;
            IsAlert = isAlert;
            ChatRoomName = chatRoomName;
            ChatRoomUri = chatRoomUri;
            Timestamp = timestamp;
            FormattedMessageParts = new ReadOnlyCollection<MessagePart>(parts.ToList());
        }

        public long MessageId { get; }
        public string MessageContent { get; }
        public string MessageRtfContent { get; }
        public Uri MessageAuthor { get; }
        public bool IsAlert { get; }
        public string ChatRoomName { get; }
        public Uri ChatRoomUri { get; }
        public DateTime Timestamp { get; }
        public ReadOnlyCollection<MessagePart> FormattedMessageParts { get; }
    }

    public class PersistentChatAddIn
    {
        internal PersistentChatAddIn(Guid addInId, string name, string uriString)
        {
            AddInId = addInId;
            Name = name;
            UriString = uriString;
        }

        public Guid AddInId { get; }
        public string Name { get; }
        public string UriString { get; }
    }

    public class ChatRoomParticipant
    {
        internal ChatRoomParticipant(Uri sipUri, string name, bool isManager)
        {
            SipUri = sipUri;
            Name = name;
            IsManager = isManager;
            EntityGuid = Guid.NewGuid();
        }

        public Guid EntityGuid { get; }
        public bool IsManager { get; }
        public bool IsPresenter => IsManager;
        public string Name { get; }
        public Uri SipUri { get; }
    }

    public class ChatRoomSummary
    {
        internal ChatRoomSummary(Uri chatRoomUri, string name)
        {
            summaryUri = chatRoomUri;
            summaryName = name;
        }

        internal ChatRoomSummary()
        {
        }

        private readonly Uri summaryUri;
        private readonly string summaryName;

        public virtual Uri ChatRoomUri => summaryUri;
        public virtual string Name => summaryName;
    }

    public class ChatRoomSnapshot : ChatRoomSummary
    {
        internal ChatRoomSnapshot(Uri chatRoomUri, string name, string description, int numberOfParticipants) : base(chatRoomUri, name)
        {
            Description = description;
            NumberOfParticipants = numberOfParticipants;
        }

        public string Description { get; }
        public int NumberOfParticipants { get; }
    }

    public class ChatRoom : ChatRoomSummary
    {
        internal ChatRoom(Uri chatRoomUri, string name, string description, PersistentChatAddIn addIn) : base(chatRoomUri, name)
        {
            Description = description;
            AddIn = addIn;
        }

        public string Description { get; }
        public PersistentChatAddIn AddIn { get; }
    }

    public class ChatRoomInvitation
    {
        internal ChatRoomInvitation(int invId, ChatRoomSnapshot snapshot, DateTime createdOn)
        {
            InvId = invId;
            ChatRoomSnapshot = snapshot;
            CreatedOn = createdOn;
        }

        public int InvId { get; }
        public ChatRoomSnapshot ChatRoomSnapshot { get; }
        public DateTime CreatedOn { get; }
    }

    public class PersistentChatPreferenceBundle
    {
        public PersistentChatPreferenceBundle(string label, int sequenceId, string data)
        {
            Label = label ?? throw new ArgumentNullException(nameof(label));
            SequenceId = sequenceId;
            Data = data;
        }

        public string Label { get; }
        public int SequenceId { get; }
        public string Data { get; }
    }

    public class PersistentChatServerConfiguration
    {
        internal PersistentChatServerConfiguration(string displayName, int messageSizeLimit, int storySizeLimit)
        {
            DisplayName = displayName;
            MessageSizeLimit = messageSizeLimit;
            StorySizeLimit = storySizeLimit;
        }

        public string DisplayName { get; }
        public int MessageSizeLimit { get; }
        public int StorySizeLimit { get; }
    }

    public class ChatHistoryQueryOptions
    {
        public ChatHistoryQueryOptions(string searchText)
        {
            SearchText = searchText;
        }

        public string SearchText { get; }
        public ICollection<Uri> Authors { get; set; }
        public DateTime DateBeginning { get; set; } = DateTime.MinValue;
        public DateTime DateEnding { get; set; } = DateTime.MaxValue;
        public bool MatchCaseSensitive { get; set; }
        public bool MatchExactPhrase { get; set; }
        public int ResultLimit { get; set; } = 100;
        public bool SearchOrderReversed { get; set; }
        public bool SortOrderReversed { get; set; }
        public long StartingMessageID { get; set; }
    }

    public class PersistentChatEndpointStateChangedEventArgs : EventArgs
    {
        internal PersistentChatEndpointStateChangedEventArgs(PersistentChatEndpointState previousState, PersistentChatEndpointState state)
        {
            PreviousState = previousState;
            State = state;
        }

        public PersistentChatEndpointState PreviousState { get; }
        public PersistentChatEndpointState State { get; }
    }

    public class ChatRoomInvitationEventArgs : EventArgs
    {
        internal ChatRoomInvitationEventArgs(ChatRoomInvitation invitation) { Invitation = invitation; }
        public ChatRoomInvitation Invitation { get; }
        public ChatRoomSnapshot ChatRoom => Invitation.ChatRoomSnapshot;
    }

    public class ChatMessageReceivedEventArgs : EventArgs
    {
        internal ChatMessageReceivedEventArgs(ChatMessage message) { Message = message; }
        public ChatMessage Message { get; }
    }

    public class ChatRoomSessionStateChangedEventArgs : EventArgs
    {
        internal ChatRoomSessionStateChangedEventArgs(ChatRoomSessionState previousState, ChatRoomSessionState state)
        {
            PreviousState = previousState;
            State = state;
        }

        public ChatRoomSessionState PreviousState { get; }
        public ChatRoomSessionState State { get; }
    }

    public class ChatRoomPropertiesChangedEventArgs : EventArgs
    {
        internal ChatRoomPropertiesChangedEventArgs(Uri chatRoomUri, IEnumerable<KeyValuePair<string, object>> properties)
        {
            ChatRoomUri = chatRoomUri;
            NewChatRoomProperties = properties.ToList();
        }

        public Uri ChatRoomUri { get; }
        public IEnumerable<KeyValuePair<string, object>> NewChatRoomProperties { get; }
    }

    public class ParticipantAttendanceChangedEventArgs : EventArgs
    {
        internal ParticipantAttendanceChangedEventArgs(Uri chatRoomUri, ChatRoomParticipant participant, bool isActive)
        {
            ChatRoomUri = chatRoomUri;
            Participant = participant;
            IsActive = isActive;
        }

        public Uri ChatRoomUri { get; }
        public ChatRoomParticipant Participant { get; }
        public bool IsActive { get; }
    }

    public class ParticipantPrivilegeChangedEventArgs : EventArgs
    {
        internal ParticipantPrivilegeChangedEventArgs(Uri chatRoomUri, ChatRoomParticipant participant)
        {
            ChatRoomUri = chatRoomUri;
            Participant = participant;
        }

        public Uri ChatRoomUri { get; }
        public ChatRoomParticipant Participant { get; }
    }

    /// <summary>The connection of a local endpoint to a persistent chat pool.</summary>
    public class PersistentChatEndpoint
    {
        private readonly object syncRoot = new object();
        private readonly List<ChatRoomSession> sessions = new List<ChatRoomSession>();
        private PersistentChatEndpointState state = PersistentChatEndpointState.Idle;

        public PersistentChatEndpoint(Uri persistentChatServerUri, LocalEndpoint localEndpoint)
        {
            ServerUri = persistentChatServerUri ?? throw new ArgumentNullException(nameof(persistentChatServerUri));
            LocalEndpoint = localEndpoint ?? throw new ArgumentNullException(nameof(localEndpoint));
            Router = new CommandRouter(this);
        }

        public event EventHandler<PersistentChatEndpointStateChangedEventArgs> ConnectionStateChanged;
        public event EventHandler<ChatRoomInvitationEventArgs> ChatRoomInvitationReceived;

        public Uri ServerUri { get; }
        public LocalEndpoint LocalEndpoint { get; }
        public PersistentChatServices PersistentChatServices { get; private set; }

        public PersistentChatEndpointState State
        {
            get { lock (syncRoot) { return state; } }
        }

        public ReadOnlyCollection<ChatRoomSession> ActiveChatRoomSessions
        {
            get { lock (syncRoot) { return new ReadOnlyCollection<ChatRoomSession>(sessions.Where(s => s.State == ChatRoomSessionState.Established).ToList()); } }
        }

        internal StandInServer Server => LocalEndpoint.Server;

        /// <summary>Sends commands to the pool (reached by the adapter through reflection).</summary>
        internal CommandRouter Router { get; }

        public IAsyncResult BeginEstablish(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                LocalEndpoint.AssertEstablished();
                if (!Server.IsPersistentChatPool(ServerUri))
                {
                    throw new ChatServerConnectionException("No persistent chat pool answers at " + ServerUri + ".");
                }
                SetState(PersistentChatEndpointState.Establishing);
                PersistentChatServices = new PersistentChatServices(this);
                Server.Connect(this);
                SetState(PersistentChatEndpointState.Established);
            }, userCallback, state);
        }

        public void EndEstablish(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginTerminate(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                List<ChatRoomSession> open;
                lock (syncRoot) { open = sessions.ToList(); }
                SetState(PersistentChatEndpointState.Terminating);
                Server.Disconnect(this);
                foreach (ChatRoomSession session in open)
                {
                    session.LeaveCore();
                }
                SetState(PersistentChatEndpointState.Terminated);
            }, userCallback, state);
        }

        public void EndTerminate(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginBrowseChatRooms(string criteria, bool searchDescription, bool onlyMember, AsyncCallback userCallback, object state)
            => Apm.Run(() => { AssertActive(); return Server.BrowseRooms(this, criteria, searchDescription, onlyMember, false); }, userCallback, state);

        public ReadOnlyCollection<ChatRoomSnapshot> EndBrowseChatRooms(IAsyncResult result) => Apm.End<ReadOnlyCollection<ChatRoomSnapshot>>(result);

        internal void AssertActive()
        {
            if (State != PersistentChatEndpointState.Established)
            {
                throw new ChatServerConnectionException("The persistent chat endpoint is not connected.");
            }
        }

        internal void AddSession(ChatRoomSession session)
        {
            lock (syncRoot) { if (!sessions.Contains(session)) { sessions.Add(session); } }
        }

        internal void RaiseInvitation(ChatRoomInvitation invitation) => Server.Events.Raise(this, ChatRoomInvitationReceived, new ChatRoomInvitationEventArgs(invitation));

        private void SetState(PersistentChatEndpointState next)
        {
            PersistentChatEndpointState previous;
            lock (syncRoot)
            {
                previous = state;
                state = next;
            }
            Server.Events.Raise(this, ConnectionStateChanged, new PersistentChatEndpointStateChangedEventArgs(previous, next));
        }

        /// <summary>The command channel to the pool.</summary>
        internal sealed class CommandRouter
        {
            private readonly PersistentChatEndpoint endpoint;

            internal CommandRouter(PersistentChatEndpoint endpoint)
            {
                this.endpoint = endpoint;
            }

            internal IAsyncResult BeginCommand(AsyncCallback userCallback, object state, object command)
            {
                var pending = new PendingCommand(state);
                pending.Start(() =>
                {
                    endpoint.AssertActive();
                    if (command is GetFileTokenCommand fileTokenCommand)
                    {
                        return endpoint.Server.GetFileToken(endpoint, fileTokenCommand);
                    }
                    throw new CommandFailedException("The stand-in pool does not know the command " + command + ".", PersistentChatErrorCode.MsgNotSupported);
                }, userCallback);
                return pending;
            }
        }

        /// <summary>A command on its way; EndInvoke waits for the reply.</summary>
        internal sealed class PendingCommand : IAsyncResult
        {
            private readonly System.Threading.Tasks.TaskCompletionSource<object> completion;

            internal PendingCommand(object state)
            {
                completion = new System.Threading.Tasks.TaskCompletionSource<object>(state);
            }

            public object AsyncState => completion.Task.AsyncState;
            public System.Threading.WaitHandle AsyncWaitHandle => ((IAsyncResult)completion.Task).AsyncWaitHandle;
            public bool CompletedSynchronously => false;
            public bool IsCompleted => completion.Task.IsCompleted;

            public object EndInvoke() => completion.Task.GetAwaiter().GetResult();

            internal void Start(Func<object> work, AsyncCallback callback)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { completion.SetResult(work()); } catch (Exception exception) { completion.SetException(exception); }
                    callback?.Invoke(this);
                });
            }
        }
    }

    /// <summary>The services of a connected persistent chat endpoint.</summary>
    public class PersistentChatServices
    {
        internal PersistentChatServices(PersistentChatEndpoint endpoint)
        {
            Endpoint = endpoint;
            ChatRoomManagementServices = new ChatRoomManagementServices(endpoint);
            UserServices = new UserServices(endpoint);
        }

        public PersistentChatEndpoint Endpoint { get; }
        public ChatRoomManagementServices ChatRoomManagementServices { get; }
        public UserServices UserServices { get; }
        public string DomainName => Endpoint.LocalEndpoint.DefaultDomain;
        public DateTime ServerTimeUtc => DateTime.UtcNow;
        public PersistentChatServerConfiguration ServerConfiguration => Endpoint.Server.PersistentChatConfiguration;

        /// <summary>Rooms whose name (or description) holds <paramref name="criteria"/>; optionally only those the user is a member or a manager of.</summary>
        public IAsyncResult BeginBrowseChatRoomsByCriteria(string criteria, bool searchDescription, bool onlyMember, bool onlyManaged, AsyncCallback userCallback, object state)
            => Apm.Run(() => { Endpoint.AssertActive(); return Endpoint.Server.BrowseRooms(Endpoint, criteria, searchDescription, onlyMember, onlyManaged); }, userCallback, state);

        public ReadOnlyCollection<ChatRoomSnapshot> EndBrowseChatRoomsByCriteria(IAsyncResult result) => Apm.End<ReadOnlyCollection<ChatRoomSnapshot>>(result);

        /// <summary>The user's invitations newer than <paramref name="lastInvitationId"/>.</summary>
        public IAsyncResult BeginBrowseChatRoomsByInvitations(int lastInvitationId, AsyncCallback userCallback, object state)
            => Apm.Run(() => { Endpoint.AssertActive(); return Endpoint.Server.GetInvitations(Endpoint, lastInvitationId); }, userCallback, state);

        /// <summary>The invitations asked for; <paramref name="maximumInvitationId"/> is the newest one's id, the next paging point.</summary>
        public ReadOnlyCollection<ChatRoomInvitation> EndBrowseChatRoomsByInvitations(IAsyncResult result, out int maximumInvitationId)
        {
            Tuple<ReadOnlyCollection<ChatRoomInvitation>, int> page = Apm.End<Tuple<ReadOnlyCollection<ChatRoomInvitation>, int>>(result);
            maximumInvitationId = page.Item2;
            return page.Item1;
        }

        public IAsyncResult BeginGetPreferenceBundle(string label, int sequenceId, bool ifNewer, AsyncCallback userCallback, object state)
            => Apm.Run(() => { Endpoint.AssertActive(); return Endpoint.Server.GetPreferenceBundle(Endpoint, label, sequenceId, ifNewer); }, userCallback, state);

        public PersistentChatPreferenceBundle EndGetPreferenceBundle(IAsyncResult result) => Apm.End<PersistentChatPreferenceBundle>(result);

        public IAsyncResult BeginSetPreferenceBundle(PersistentChatPreferenceBundle bundle, AsyncCallback userCallback, object state)
            => Apm.Run(() => { Endpoint.AssertActive(); return Endpoint.Server.SetPreferenceBundle(Endpoint, bundle); }, userCallback, state);

        public int EndSetPreferenceBundle(IAsyncResult result) => Apm.End<int>(result);

        /// <summary>Searches the history of <paramref name="chatRooms"/>; the reply is read with GetReply.</summary>
        public IAsyncResult BeginQueryChatHistory(ICollection<Uri> chatRooms, ChatHistoryQueryOptions options, AsyncCallback userCallback, object state)
            => Apm.Run<object>(() => { Endpoint.AssertActive(); return Endpoint.Server.QueryHistory(Endpoint, chatRooms, options); }, userCallback, state);

        /// <summary>The reply message of a query (history search, user search) begun on these services.</summary>
        internal static object GetReply(IAsyncResult result, PersistentChatEndpoint endpoint) => Apm.End<object>(result);
    }

    /// <summary>A session of a local endpoint in one room.</summary>
    public class ChatRoomSession : ChatRoomSummary
    {
        private readonly object syncRoot = new object();
        private ChatRoomSessionState state = ChatRoomSessionState.Idle;

        public ChatRoomSession(PersistentChatEndpoint endpoint)
        {
            Endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
        }

        public event EventHandler<ChatMessageReceivedEventArgs> ChatMessageReceived;
        public event EventHandler<ChatRoomPropertiesChangedEventArgs> ChatRoomPropertiesChanged;
        public event EventHandler<ChatRoomSessionStateChangedEventArgs> ChatRoomSessionStateChanged;
        public event EventHandler<ParticipantAttendanceChangedEventArgs> ParticipantAttendanceChanged;
        public event EventHandler<ParticipantPrivilegeChangedEventArgs> ParticipantPrivilegeChanged;

        public PersistentChatEndpoint Endpoint { get; }
        public override Uri ChatRoomUri => Room?.Uri;
        public override string Name => Room?.Name;
        public string Description => Room?.Description;
        public PersistentChatAddIn AddIn => Room?.AddIn;
        public bool CanChat => Room != null && !Room.IsAuditorium || IsManager;
        public bool IsAuditorium => Room?.IsAuditorium ?? false;
        public bool IsFilePostAllowed => Room?.IsFilePostAllowed ?? false;
        public bool IsLogged => true;
        public ReadOnlyCollection<ChatRoomParticipant> Participants => Endpoint.Server.GetParticipants(Room);

        public ChatRoomSessionState State
        {
            get { lock (syncRoot) { return state; } }
        }

        internal StandInServer.RoomRecord Room { get; private set; }
        internal string UserUri => StandInServer.Normalize(Endpoint.LocalEndpoint.OwnerUri);
        private bool IsManager => Room?.Managers.Contains(UserUri) ?? false;

        public IAsyncResult BeginJoin(Uri chatRoomUri, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                Endpoint.AssertActive();
                lock (syncRoot)
                {
                    if (this.state == ChatRoomSessionState.Established)
                    {
                        throw new ChatRoomSessionStateException("The session has joined a room already.");
                    }
                }
                Room = Endpoint.Server.JoinRoom(this, chatRoomUri);
                Endpoint.AddSession(this);
                SetState(ChatRoomSessionState.Established);
            }, userCallback, state);
        }

        public void EndJoin(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginLeave(AsyncCallback userCallback, object state) => Apm.Run(LeaveCore, userCallback, state);

        public void EndLeave(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginSendChatMessage(FormattedOutboundChatMessage message, string rtfContent, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                if (message == null)
                {
                    throw new ArgumentNullException(nameof(message));
                }
                AssertEstablished();
                if (!CanChat)
                {
                    throw new CommandFailedException("The room is read-only for this user.", PersistentChatErrorCode.ErrorPermission);
                }
                Endpoint.Server.PostMessage(this, message, rtfContent);
            }, userCallback, state);
        }

        public void EndSendChatMessage(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginGetRecentChatHistory(int count, AsyncCallback userCallback, object state)
            => Apm.Run(() => { AssertEstablished(); return Endpoint.Server.RecentHistory(Room, count); }, userCallback, state);

        public ReadOnlyCollection<ChatMessage> EndGetRecentChatHistory(IAsyncResult result) => Apm.End<ReadOnlyCollection<ChatMessage>>(result);

        internal void LeaveCore()
        {
            lock (syncRoot)
            {
                if (state != ChatRoomSessionState.Established)
                {
                    return;
                }
            }
            Endpoint.Server.LeaveRoom(this);
            SetState(ChatRoomSessionState.Terminated);
        }

        internal void Deliver(ChatMessage message) => Endpoint.Server.Events.Raise(this, ChatMessageReceived, new ChatMessageReceivedEventArgs(message));

        internal void DeliverAttendance(ChatRoomParticipant participant, bool isActive)
            => Endpoint.Server.Events.Raise(this, ParticipantAttendanceChanged, new ParticipantAttendanceChangedEventArgs(ChatRoomUri, participant, isActive));

        private void AssertEstablished()
        {
            if (State != ChatRoomSessionState.Established)
            {
                throw new ChatRoomSessionStateException("The session has not joined a room.");
            }
        }

        private void SetState(ChatRoomSessionState next)
        {
            ChatRoomSessionState previous;
            lock (syncRoot)
            {
                previous = state;
                state = next;
            }
            Endpoint.Server.Events.Raise(this, ChatRoomSessionStateChanged, new ChatRoomSessionStateChangedEventArgs(previous, next));
        }
    }
}

namespace Microsoft.Rtc.Collaboration.PersistentChat.Management
{
    public class ChatRoomManagementServices
    {
        private readonly PersistentChatEndpoint endpoint;

        internal ChatRoomManagementServices(PersistentChatEndpoint endpoint)
        {
            this.endpoint = endpoint;
        }

        public IAsyncResult BeginGetChatRoom(Uri chatRoomUri, AsyncCallback userCallback, object state)
            => Apm.Run(() => { endpoint.AssertActive(); return endpoint.Server.GetRoom(chatRoomUri); }, userCallback, state);

        public ChatRoom EndGetChatRoom(IAsyncResult result) => Apm.End<ChatRoom>(result);
    }

    /// <summary>Searches the users of the pool's directory; the reply is read with PersistentChatServices.GetReply.</summary>
    public class UserServices
    {
        private readonly PersistentChatEndpoint endpoint;

        internal UserServices(PersistentChatEndpoint endpoint)
        {
            this.endpoint = endpoint;
        }

        public IAsyncResult BeginFindUsers(string lastName, string firstName, string email, AsyncCallback userCallback, object state)
            => Apm.Run<object>(() => { endpoint.AssertActive(); return endpoint.Server.FindUsers(lastName, firstName, email); }, userCallback, state);
    }
}

namespace Microsoft.Rtc.Chat.Endpoint.Messaging.ChatServices
{
    public class GetFileTokenCommand
    {
        public enum Types { Read, Write }

        public GetFileTokenCommand(Uri chatRoomUri, string fileName, Types type)
        {
            ChatRoomUri = chatRoomUri;
            FileName = fileName;
            Type = type;
        }

        public Uri ChatRoomUri { get; }
        public string FileName { get; }
        public Types Type { get; }
    }

    public class GetFileTokenReply
    {
        internal GetFileTokenReply(string token, Uri fileStoreUri)
        {
            Token = token;
            FileStoreUri = fileStoreUri;
        }

        public string Token { get; }
        public Uri FileStoreUri { get; }
    }

    public class BackChatSearchReplyMessage
    {
        public class Message
        {
            public long MessageId;
            public string Content;
            public string Rtf;
            public Uri AuthorUri;
            public bool Alert;
            public Uri ChannelUri;
            public DateTime OriginalTimeFromMessage;
        }

        public class Result
        {
            public string ChannelName;
            public Uri ChannelUri;
            public bool ExceededServerLimit;
            public int SearchResultsCount;
            public List<Message> Messages;
        }

        public List<Result> Results;
    }

    public class UserSearchReplyMessage
    {
        public class Record
        {
            public Uri UserUri;
            public string DisplayName;
            public string Email;
        }

        public List<Record> results;
        public bool moreAvailable;
    }
}

