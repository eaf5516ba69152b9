namespace CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

    /// <summary>
    /// The state of one private chat. A chat starts idle; an incoming request makes it incoming
    /// until it is accepted, opened (both establish it) or closed (idle again). Every change of
    /// state or of the pending request raises PrivateChatStateChanged once.
    /// </summary>
    internal sealed class PrivateChatStateModel : IPrivateChatStateModel
    {
        private readonly IConnector connector;
        private readonly IConversationMessagesModel conversationMessagesModel;
        private readonly ITimestampProvider timestampProvider;
        private readonly DisposalFlag disposalFlag;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrivateChatStateModel"/> class.
        /// </summary>
        /// <param name="chatId">The ID of the chat.</param>
        /// <param name="connector">The connector that accepts, opens and closes the chat.</param>
        /// <param name="conversationMessagesModel">The messages of the chat (may be <see langword="null" />).</param>
        /// <param name="timestampProvider">The provider of the time of each state change.</param>
        public PrivateChatStateModel(string chatId, IConnector connector, IConversationMessagesModel conversationMessagesModel, ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));

            this.Id = chatId;
            this.connector = connector;
            this.conversationMessagesModel = conversationMessagesModel;
            this.timestampProvider = timestampProvider;
            this.PrivateChatState = PrivateChatState.Idle;
            this.disposalFlag = new DisposalFlag("Private Chat State Model");
        }

        /// <inheritdoc />
        public event EventHandler<PrivateChatStateChangedEventArgs> PrivateChatStateChanged;

        /// <inheritdoc />
        public string Id { get; }

        /// <inheritdoc />
        public PrivateChatState PrivateChatState { get; private set; }

        /// <inheritdoc />
        public IRequestId CurrentIncomingRequestId { get; private set; }

        /// <inheritdoc />
        public IMessageContent CurrentIncomingMessage { get; private set; }

        /// <inheritdoc />
        public bool PersistentFlushHasEverOccurred { get; private set; }

        /// <summary>
        /// Sets the state; the message and request are kept only while the chat is incoming, and the
        /// change is reported with the request that caused it. Nothing is raised when neither the
        /// state nor the pending request changes.
        /// </summary>
        public void UpdateState(PrivateChatState privateChatState, IMessageContent incomingMessage, IRequestId requestId)
        {
            this.disposalFlag.AssertNotDisposed("Cannot update the state of the private chat as the model is disposed.");

            var isIncoming = privateChatState == PrivateChatState.Incoming;
            var newRequestId = isIncoming ? requestId : null;
            var previousState = this.PrivateChatState;
            if (previousState == privateChatState && Equals(this.CurrentIncomingRequestId, newRequestId))
            {
                Logger.Verbose("Ignoring update of private chat '{0}' to state '{1}' as neither the state nor the request changed.", this.Id, privateChatState);
                return;
            }

            this.PrivateChatState = privateChatState;
            this.CurrentIncomingRequestId = newRequestId;
            this.CurrentIncomingMessage = isIncoming ? incomingMessage : null;

            Logger.Verbose("Private chat '{0}' changed from state '{1}' to '{2}' at '{3}' with request ID '{4}'.", this.Id, previousState, privateChatState, this.timestampProvider.GetUtcTimestamp(), newRequestId);
            EventUtilities.SafeRaise(this, ref this.PrivateChatStateChanged, new PrivateChatStateChangedEventArgs(this.Id, privateChatState, previousState, requestId));
        }

        /// <summary>
        /// Accepts the request through the connector and establishes the chat. A request that is no
        /// longer the pending one is not accepted.
        /// </summary>
        public async void AcceptChatRequest(IRequestId requestId)
        {
            AssertionHelper.NotNull(requestId, nameof(requestId));
            this.disposalFlag.AssertNotDisposed("Cannot accept the chat request as the model is disposed.");

            if (!requestId.Equals(this.CurrentIncomingRequestId))
            {
                Logger.Verbose("Ignoring accepting request '{0}' in private chat '{1}' as it is not the current incoming request.", requestId, this.Id);
                return;
            }

            this.UpdateState(PrivateChatState.Established, null, requestId);
            try
            {
                await this.connector.AcceptChatRequestAsync(requestId);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ObjectDisposedException || ex is TaskCanceledException)
            {
                Logger.Error("Failed to accept chat request '{0}' in private chat '{1}'. See the exception for details.", ex, requestId, this.Id);
            }
        }

        /// <summary>
        /// Opens the chat through the connector and establishes it.
        /// </summary>
        public void OpenChat()
        {
            this.disposalFlag.AssertNotDisposed("Cannot open the private chat as the model is disposed.");

            this.connector.OpenChat(this.Id);
            this.UpdateState(PrivateChatState.Established, null, null);
        }

        /// <summary>
        /// Closes the chat through the connector and makes it idle.
        /// </summary>
        public void CloseChat()
        {
            this.disposalFlag.AssertNotDisposed("Cannot close the private chat as the model is disposed.");

            this.connector.CloseChat(this.Id);
            this.UpdateState(PrivateChatState.Idle, null, null);
        }

        /// <inheritdoc />
        public void NotifyPersistentFlushHasOccurred()
        {
            this.PersistentFlushHasEverOccurred = true;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.disposalFlag.TrySet();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Private Chat State Model: ID='{this.Id}', State='{this.PrivateChatState}', Messages='{this.conversationMessagesModel}']";
        }
    }
}
