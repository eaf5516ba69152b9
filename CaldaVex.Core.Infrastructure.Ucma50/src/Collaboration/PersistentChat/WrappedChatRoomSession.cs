using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using FormattedOutboundChatMessage = Microsoft.Rtc.Collaboration.PersistentChat.FormattedOutboundChatMessage;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// This class wraps the ChatRoomSession class of the native UCMA API.
    /// The aim of the wrapper is to support mocking in unit testing
    /// scenarios.
    /// </summary>
    internal sealed class WrappedChatRoomSession : IWrappedChatRoomSession, IEventWrapper
    {
        // NOTE: UCMA's ChatRoomSession raises all events on the UCMA-owned worker thread,
        // so each event is marshalled through the execution context before it is raised to consumers.

        private readonly ChatRoomSession chatRoomSession;
        private readonly IExecutionContext executionContext;

        public WrappedChatRoomSession(ChatRoomSession chatRoomSession, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(chatRoomSession, "chatRoomSession");
            AssertionHelper.NotNull(executionContext, "executionContext");

            this.chatRoomSession = chatRoomSession;
            this.executionContext = executionContext;

            // Subscribing in the constructor means events can arrive as soon as the object exists;
            // UnregisterEventHandlers must be called to detach it from the UCMA session.
            this.chatRoomSession.ChatMessageReceived += OnChatMessageReceived;
            this.chatRoomSession.ChatRoomPropertiesChanged += OnChatRoomPropertiesChanged;
            this.chatRoomSession.ParticipantAttendanceChanged +=  OnParticipantAttendanceChanged;
            this.chatRoomSession.ParticipantPrivilegeChanged += OnParticipantPrivilegeChanged;
            this.chatRoomSession.ChatRoomSessionStateChanged += OnChatRoomSessionStateChanged;
        }

        public bool CanChat => chatRoomSession.CanChat;

        public Uri ChatRoomUri => chatRoomSession.ChatRoomUri;

        /// <summary>
        /// Null when the room has no add-in.
        /// </summary>
        public string AddinUri => chatRoomSession.AddIn?.UriString;

        public string Description => chatRoomSession.Description;

        /// <summary>
        /// The topic is always reported as an empty string, never read from the session.
        /// </summary>
        public string Topic => String.Empty;

        public string GroupName => chatRoomSession.Name;

        /// <summary>
        /// Gets a value indicating whether this instance whether the chat room is an auditorium or not.
        /// </summary>
        public bool IsAuditorium => chatRoomSession.IsAuditorium;

        /// <summary>
        /// Gets a value indicating whether this instance whether the chat room will allow file posting.
        /// </summary>
        public bool IsFilePostAllowed => chatRoomSession.IsFilePostAllowed;

        /// <summary>
        /// Gets a value indicating whether this instance whether chat room logging is enabled.
        /// </summary>
        public bool IsLogged => chatRoomSession.IsLogged;

        public event EventHandler<WrappedChatMessageReceivedEventArgs> ChatMessageReceived;
      
        public event EventHandler<WrappedChatRoomPropertiesChangedEventArgs> ChatRoomPropertiesChanged;

        public event EventHandler<WrappedParticipantAttendanceChangedEventArgs> ParticipantAttendanceChanged;

        public event EventHandler<WrappedParticipantPrivilegeChangedEventArgs> ParticipantPrivilegeChanged;
       
        public event EventHandler<WrappedChatRoomSessionStateChangedEventArgs> ChatRoomSessionStateChanged;

        /// <summary>
        /// Gets a all chat room participants in the this chat room.
        /// </summary>
        public IEnumerable<WrappedChatRoomParticipant> Participants =>
            chatRoomSession.Participants.Select(participant => participant.ToWrapped());


        /// <summary>
        /// Sends a chat message asynchronously.
        /// </summary>
        /// <param name="formattedMessage">
        /// The formatted message to be sent.
        /// </param>
        public async Task SendMessageAsync(IWrappedFormattedOutboundChatMessage formattedMessage)
        {
            AssertionHelper.NotNull(formattedMessage, "formattedMessage");
            // The message is converted before the send starts, so a message that cannot be
            // converted fails before anything reaches the server.
            FormattedOutboundChatMessage outboundChatMessage = formattedMessage.ToUcma();

            // The RTF content is sent alongside the formatted message; it may be null when none
            // was set.
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task.Factory.FromAsync(
                    chatRoomSession.BeginSendChatMessage,
                    chatRoomSession.EndSendChatMessage,
                    outboundChatMessage,
                    formattedMessage.RtfContent,
                    null));
        }

        /// <summary>
        /// Joins the chat room asynchronously.
        /// </summary>
        /// <param name="chatRoomUri">The chat room URI.</param>
        public async Task JoinAsync(Uri chatRoomUri)
        {
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");

            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task.Factory.FromAsync(
                    chatRoomSession.BeginJoin,
                    chatRoomSession.EndJoin,
                    chatRoomUri,
                    null));
        }

        /// <summary>
        /// Leaves the chat room asynchronously.
        /// </summary>
        public async Task LeaveAsync()
        {
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task.Factory.FromAsync(
                    chatRoomSession.BeginLeave,
                    chatRoomSession.EndLeave,
                    null));
        }

        /// <summary>
        /// Gets the chat history of the specified number of chat lines.
        /// </summary>
        /// <param name="lines">The number of chat lines to be returned.</param>
        /// <returns>The chat history for the chat room.</returns>
        public async Task<ReadOnlyCollection<WrappedChatMessage>> GetChatHistoryAsync(int lines)
        {
            // The number of lines is passed to the server unchecked.
            ReadOnlyCollection<ChatMessage> chatMessages = await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task<ReadOnlyCollection<ChatMessage>>.Factory.FromAsync(
                    chatRoomSession.BeginGetRecentChatHistory,
                    chatRoomSession.EndGetRecentChatHistory,
                    lines,
                    null));

            var results = new Collection<WrappedChatMessage>();
            // Messages are converted one by one and returned in the order the server gave them, as
            // a read-only copy.
            foreach (ChatMessage chatMessage in chatMessages)
            {
                results.Add(chatMessage.ToWrapped());
            }

            return new ReadOnlyCollection<WrappedChatMessage>(results);
        }

        /// <summary>
        /// Removes exactly the handlers added in the constructor; keep both lists in step when
        /// adding an event.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            chatRoomSession.ChatMessageReceived -= OnChatMessageReceived;
            chatRoomSession.ChatRoomPropertiesChanged -= OnChatRoomPropertiesChanged;
            chatRoomSession.ParticipantAttendanceChanged -= OnParticipantAttendanceChanged;
            chatRoomSession.ParticipantPrivilegeChanged -= OnParticipantPrivilegeChanged;
            chatRoomSession.ChatRoomSessionStateChanged -= OnChatRoomSessionStateChanged;
        }

        private void OnChatMessageReceived(object sender, ChatMessageReceivedEventArgs chatMessageReceivedEventArgs)
        {
            // Each UCMA event is handed to the execution context so consumers see it on that
            // context instead of the UCMA worker thread.
            executionContext.Run(HandleChatMessageReceived, chatMessageReceivedEventArgs);
        }

        private void OnChatRoomPropertiesChanged(object sender, ChatRoomPropertiesChangedEventArgs chatRoomPropertiesChangedEventArgs)
        {
            executionContext.Run(HandleChatRoomPropertiesChanged, chatRoomPropertiesChangedEventArgs);
        }

        private void OnParticipantAttendanceChanged(object sender, ParticipantAttendanceChangedEventArgs participantAttendanceChangedEventArgs)
        {
            executionContext.Run(HandleParticipantAttendanceChanged, participantAttendanceChangedEventArgs);
        }

        private void OnParticipantPrivilegeChanged(object sender, ParticipantPrivilegeChangedEventArgs participantPrivilegeChangedEventArgs)
        {
            executionContext.Run(HandleParticipantPrivilegeChanged, participantPrivilegeChangedEventArgs);
        }

        private void OnChatRoomSessionStateChanged(object sender, ChatRoomSessionStateChangedEventArgs chatRoomSessionStateChangedEventArgs)
        {
            executionContext.Run(HandleChatRoomSessionStateChanged, chatRoomSessionStateChangedEventArgs);
        }

        private void HandleChatMessageReceived(ChatMessageReceivedEventArgs cmrea)
        {
            // Event arguments are converted only once the handler runs on the execution context.
            EventUtilities.SafeRaise(this, ref this.ChatMessageReceived, cmrea.ToWrappedEventArgs());
        }

        private void HandleChatRoomPropertiesChanged(ChatRoomPropertiesChangedEventArgs crpcea)
        {
            EventUtilities.SafeRaise(this, ref this.ChatRoomPropertiesChanged, crpcea.ToWrappedEventArgs());
        }

        private void HandleParticipantAttendanceChanged(ParticipantAttendanceChangedEventArgs pacea)
        {
            EventUtilities.SafeRaise(this, ref this.ParticipantAttendanceChanged, pacea.ToWrappedEventArgs());
        }

        private void HandleParticipantPrivilegeChanged(ParticipantPrivilegeChangedEventArgs ppcea)
        {
            EventUtilities.SafeRaise(this, ref ParticipantPrivilegeChanged, ppcea.ToWrappedEventArgs());
        }

        private void HandleChatRoomSessionStateChanged(ChatRoomSessionStateChangedEventArgs crsscea)
        {
            EventUtilities.SafeRaise(this, ref ChatRoomSessionStateChanged, crsscea.ToWrappedEventArgs());
        }
    }
}
