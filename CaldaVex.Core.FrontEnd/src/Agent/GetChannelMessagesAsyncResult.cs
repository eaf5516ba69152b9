using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// This is a helper class that implements asynchronous functionality to get the chat history for a specific
    /// channel.
    /// </summary>
    /// @since 11.2.642
    /// @esterpackage
    /// @analyzed 11.2.686
    internal sealed class GetChannelMessagesAsyncResult : AbstractAgentAsyncResult<IEnumerable<Message>>
    {
        /// <summary>
        /// The caller's channel URI, kept untranslated so results and log lines report the
        /// identifier the caller used.
        /// </summary>
        private readonly Uri channelId;
        private readonly IConnector connector;
        private readonly IChatEventRouter chatEventRouter;
        private readonly IChannelService channelService;
        private readonly int take;
        /// <summary>
        /// Correlation token generated per request; history and error events carrying any other
        /// token belong to other requests and are ignored.
        /// </summary>
        private string requestId;
        private string translatedChannelId;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetChannelMessagesAsyncResult"/> class.
        /// </summary>
        /// <param name="channelId">The channel id.</param>
        /// <param name="take">The number of messages to retrieve from the chat history.</param>
        /// <param name="connector">The connector instance to retrieve the channel messages with.</param>
        /// @since 17.3.1
        public GetChannelMessagesAsyncResult(Uri channelId, int take, IConnector connector, IChatEventRouter chatEventRouter, IChannelService channelService, IAgentStateProvider agentStateProvider, IChannelProvider channelProvider, TimeSpan processTimeout, AsyncCallback callback, object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.channelId = channelId;
            this.take = take;
            this.connector = connector;
            this.chatEventRouter = chatEventRouter;
            this.channelService = channelService;
        }

        /// <summary>
        /// Processes the event.
        /// </summary>
        /// @since 17.3.1
        protected override void Process()
        {
            Logger.Verbose("Processing operation to get messages for channel with ID '{0}'.", channelId);
            var operation = string.Format("get messages for channel with ID '{0}'", channelId);
            // Each guard completes the operation itself when it fails, so Process only needs to
            // stop here.
            if (!CheckAgentIsActive(operation)) return;
            if (!CheckAgentHasChannel(channelId, operation)) return;
            if (!CheckAgentHasActiveChannel(channelId, operation)) return;

            // With history disabled for the channel there is nothing to ask the chat system for,
            // so the operation finishes at once with an empty sequence rather than an error.
            if (!this.channelService.IsHistoryEnabled(channelId))
            {
                Complete(CompletedSynchronously, Enumerable.Empty<Message>());
                return;
            }

            // Handlers are attached before the request goes out, so a reply that arrives while
            // RequestChatHistory is still running cannot be missed.
            this.chatEventRouter.ErrorEventReceived += OnErrorEventReceived;
            this.chatEventRouter.ChatHistoryEventReceived += OnChatHistoryEventReceived;
            // A fresh GUID per call lets several concurrent history requests for the same channel
            // be told apart.
            this.requestId = Guid.NewGuid().ToString();
            this.translatedChannelId = this.channelService.TranslateApiChannelUri(channelId);
            Logger.Verbose("Requesting chat history for channel '{0}' with translated ID '{1}' (take: {2}, request ID: '{3}').", channelId, this.translatedChannelId, this.take, this.requestId);
            this.connector.RequestChatHistory(this.translatedChannelId, this.take, requestId);
        }

        /// <summary>
        /// Performs cleanup operations when the <see cref="GetChannelMessagesAsyncResult"/> completes.
        /// </summary>
        /// @since 17.3.1
        protected override void OnComplete()
        {
            // OnComplete can run after an early failure in Process, before any handler was
            // attached; removing a handler that was never added does nothing.
            if (this.chatEventRouter != null)
            {
                this.chatEventRouter.ChatHistoryEventReceived -= OnChatHistoryEventReceived;
                this.chatEventRouter.ErrorEventReceived -= OnErrorEventReceived;
            }
        }

        /// <summary>
        /// Converts a chat history event to a list of messages.
        /// </summary>
        /// <param name="receivedEvent">The received chat history event.</param>
        /// <returns>A list of message objects.</returns>
        /// @since 17.3.1
        private IEnumerable<Message> GetMessagesFromHistoryEvent(ChatHistoryEvent receivedEvent)
        {
            // Deferred query: message conversion happens when the result is enumerated, which is
            // why the caller materialises it with ToArray.
            return receivedEvent.Messages.Select(m => new Message
            {
                Id = m.MessageId,
                IsAlert = m.MessageType.Equals(MessageType.Alert),
                SenderId = this.channelService.TranslateChatConnectionChannelUri(m.FromUserId).AbsoluteUri,
                SenderAlias = m.FromUserAlias,
                ChannelId = channelId.AbsoluteUri,
                Text = m.Message,
                MessageParts = m.MessageParts,
                Timestamp = m.Timestamp,
                Origin = m.FromUserId.Equals(connector.GetUserIdentity(), StringComparison.OrdinalIgnoreCase) ? EventSource.Local : EventSource.Remote,
            });
        }

        /// <summary>
        /// Handles a received chat history event.
        /// </summary>
        /// <param name="sender">Th sender.</param>
        /// <param name="chatEventEventArgs">The event argument.</param>
        /// @since 17.3.1
        private void OnChatHistoryEventReceived(object sender, ChatEventEventArgs<ChatHistoryEvent> chatEventEventArgs)
        {
            var receivedEvent = chatEventEventArgs.ChatEvent;
            // Request IDs are compared ordinally and exactly here, while the error handler
            // compares them ignoring case.
            if (!string.Equals(receivedEvent.RequestId, this.requestId, StringComparison.Ordinal)) return;
            // Materialised once so the logged count and the completed result are the same array
            // and the conversion does not run twice.
            var result = GetMessagesFromHistoryEvent(receivedEvent).ToArray();
            Logger.Verbose("Successfully fetched chat history for channel with ID '{0}' (request ID: '{1}', message count: {2}).", channelId, this.requestId, result.Count());
            Complete(false, result);
        }

        /// <summary>
        /// Handles a received error chat event.
        /// </summary>
        /// <param name="sender">Th sender.</param>
        /// <param name="chatEventEventArgs">The event argument.</param>
        /// @since 17.3.1
        private void OnErrorEventReceived(object sender, ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            var receivedEvent = chatEventEventArgs.ChatEvent;
            // Only RequestChatHistoryFailed errors are relevant; other error types raised on the
            // shared router are ignored.
            if (!string.Equals(receivedEvent.Error, ErrorType.RequestChatHistoryFailed.ToString(), StringComparison.Ordinal)) return;
            // For this error type the Destination field carries the request ID, which ties the
            // failure to this call.
            if (!receivedEvent.Destination.Equals(this.requestId, StringComparison.OrdinalIgnoreCase)) return;
            var description = "Failed to request chat history from chat system: " + receivedEvent.Description + ".";
            Logger.Verbose("Failed to get chat history for channel with ID '{0}'; {1}", channelId, description);
            Complete(false, new ChannelRequestFailedException(description));
        }
    }
}
