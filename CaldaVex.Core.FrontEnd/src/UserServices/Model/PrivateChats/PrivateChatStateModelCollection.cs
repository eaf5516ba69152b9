/*
 * Keeps one private chat state model per private conversation, keyed by chat ID in the inherited
 * ModelsById map, and keeps that map in step with the conversation messages collection: state
 * models are created in response to a private conversation being added there and dropped when it
 * is removed. Incoming chat state changes from the connector are routed by new state and change
 * reason to create, update or tear down models. Each model's own state change is re-raised as this
 * collection's PrivateChatStateChanged event. Callers accept or close a chat by ID, and unknown
 * IDs are logged and ignored.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
    using ChatType = CaldaVex.Core.Collaboration.Model.ChatType;

    /// <summary>
    /// Builds on AbstractModelCollection, whose HasModel, GetModel, RemoveModel and ModelsById this
    /// class uses. The AddModel override hooks each model's event on entry, and the CleanUpModel
    /// override unhooks it and disposes the model.
    /// </summary>
    internal sealed class PrivateChatStateModelCollection
        : AbstractModelCollection<IPrivateChatStateModel>
        , IPrivateChatStateModelCollection
    {
        private readonly IPrivateChatStateModelFactory privateChatStateModelFactory;

        private readonly IMessageSnippetGenerator messageSnippetGenerator;

        private readonly IConnector connector;

        private readonly IChatTypeResolver chatTypeResolver;

        private readonly IConversationMessagesModelCollection messagesModelCollection;

        private readonly IUserModelCollection usersModel;

        /// <summary>
        /// All six dependencies are asserted non-null before use. The three subscriptions are made
        /// last, after every field is set, and DoDispose removes the same three.
        /// </summary>
        public PrivateChatStateModelCollection(
            IPrivateChatStateModelFactory privateChatStateModelFactory,
            IConnector connector,
            IChatTypeResolver chatTypeResolver,
            IMessageSnippetGenerator messageSnippetGenerator,
            IConversationMessagesModelCollection messagesModelCollection,
            IUserModelCollection usersModel)
                 : base("private chat state", nameof(PrivateChatStateModelCollection))
        {
            AssertionHelper.NotNull(privateChatStateModelFactory, nameof(privateChatStateModelFactory));
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(chatTypeResolver, nameof(chatTypeResolver));
            AssertionHelper.NotNull(messageSnippetGenerator, nameof(messageSnippetGenerator));
            AssertionHelper.NotNull(messagesModelCollection, nameof(messagesModelCollection));
            AssertionHelper.NotNull(usersModel, nameof(usersModel));

            this.privateChatStateModelFactory = privateChatStateModelFactory;
            this.connector = connector;
            this.chatTypeResolver = chatTypeResolver;
            this.messageSnippetGenerator = messageSnippetGenerator;
            this.messagesModelCollection = messagesModelCollection;
            this.usersModel = usersModel;

            this.connector.IncomingChatStateChanged += this.OnIncomingChatStateChanged;
            this.messagesModelCollection.ModelAdded += this.OnConversationMessagesModelAdded;
            this.messagesModelCollection.ModelRemoved += this.OnConversationMessagesModelRemoved;
        }

        /// <summary>
        /// Re-raised from each contained model through OnPrivateChatStateChanged, so subscribers
        /// see changes of every chat without subscribing to each model.
        /// </summary>
        public event EventHandler<PrivateChatStateChangedEventArgs> PrivateChatStateChanged;

        /// <summary>
        /// Accepting needs both a known chat and a pending incoming request ID on its model. If
        /// either is missing, the call is logged and returns without reaching the model.
        /// </summary>
        public void AcceptChatRequest(string chatId)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));

            if (!this.ModelsById.ContainsKey(chatId))
            {
                Logger.Verbose(
                    "Ignoring request to accept chat request for '{0}' as the private chat does not exist.",
                    chatId);

                return;
            }

            var privateChatStateModel = this.ModelsById[chatId];

            // This is the request ID passed to UpdateState with Incoming in
            // HandleIncomingChatStateChange, and it is handed back to the model to accept.
            var requestId = privateChatStateModel.CurrentIncomingRequestId;

            if (requestId == null)
            {
                Logger.Verbose(
                    "Ignoring request to accept chat request for '{0}' as there is no current incoming request ID.",
                    chatId);

                return;
            }

            Logger.Verbose(
                "Processing request to accept chat request for '{0}' by accepting current incoming request ID '{1}'.",
                chatId,
                requestId);

            privateChatStateModel.AcceptChatRequest(requestId);
        }

        /// <summary>
        /// Unknown chat IDs are logged and ignored; otherwise closing is delegated to the chat's
        /// model, which stays in the collection.
        /// </summary>
        public void CloseChat(string chatId)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));

            if (!this.ModelsById.ContainsKey(chatId))
            {
                Logger.Verbose(
                    "Ignoring request to close chat for '{0}' as the private chat does not exist.",
                    chatId);

                return;
            }

            this.ModelsById[chatId].CloseChat();
        }

        /// <summary>
        /// Throws if a state model already exists, but does not add one itself. It only ensures a
        /// conversation exists, and the state model follows from the conversation collection's
        /// ModelAdded event through OnConversationMessagesModelAdded, which still requires the chat
        /// type to resolve as Private. If a conversation with this ID already exists, nothing new
        /// is created here.
        /// </summary>
        public void AddPrivateChatStateModel(string chatId)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));

            if (this.ModelsById.ContainsKey(chatId))
            {
                throw new InvalidModelStateException(
                    $"Cannot add private chat state model with ID '{chatId}' as the model already exists.");
            }

            this.EnsureConversationMessagesModelExists(chatId);
        }

        public void RemovePrivateChatStateModel(string chatId)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));

            if (!this.ModelsById.ContainsKey(chatId))
            {
                Logger.Verbose(
                    "Ignoring request to remove private chat state model for '{0}' as the private chat does not exist.",
                    chatId);

                return;
            }

            // The conversation is removed before the state model, and its removal notification
            // reaches OnConversationMessagesModelRemoved, which removes the state model if it is
            // still present.
            this.messagesModelCollection.RemoveConversation(chatId);

            this.RemoveModel(chatId);
        }

        /// <summary>
        /// Base disposal runs first, then the three subscriptions made in the constructor are
        /// removed so the connector and conversation collection no longer call into this instance.
        /// </summary>
        protected override void DoDispose()
        {
            base.DoDispose();

            this.connector.IncomingChatStateChanged -= this.OnIncomingChatStateChanged;
            this.messagesModelCollection.ModelAdded -= this.OnConversationMessagesModelAdded;
            this.messagesModelCollection.ModelRemoved -= this.OnConversationMessagesModelRemoved;
        }

        /// <summary>
        /// Every model gets this collection's handler before it is stored, so its changes are
        /// forwarded through PrivateChatStateChanged.
        /// </summary>
        protected override void AddModel(string modelId, IPrivateChatStateModel model)
        {
            AssertionHelper.NotNull(modelId, nameof(modelId));
            AssertionHelper.NotNull(model, nameof(model));

            model.PrivateChatStateChanged += this.OnPrivateChatStateChanged;

            base.AddModel(modelId, model);
        }

        /// <summary>
        /// Undoes the subscription made in AddModel and disposes the model, so the collection owns
        /// each model it holds.
        /// </summary>
        protected override void CleanUpModel(IPrivateChatStateModel model)
        {
            AssertionHelper.NotNull(model, nameof(model));

            model.PrivateChatStateChanged -= this.OnPrivateChatStateChanged;

            model.Dispose();
        }

        /// <summary>
        /// Creates a conversation using the chat ID as both of AddConversation's arguments, and the
        /// resulting ModelAdded notification is what leads to a state model being created. When the
        /// conversation already exists this does nothing, so no state model is created by this path
        /// in that case.
        /// </summary>
        private void EnsureConversationMessagesModelExists(string chatId)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));

            if (this.messagesModelCollection.HasModel(chatId))
            {
                Logger.Verbose(
                    "Abandoning adding new conversation messages model for private chat '{0}' as a model already exists.",
                    chatId);

                return;
            }

            Logger.Verbose(
                "Adding a new conversation messages model for private chat '{0}' as a new private chat state model is required.",
                chatId);

            this.messagesModelCollection.AddConversation(chatId, chatId);
        }

        /// <summary>
        /// Forwards the model's own event args unchanged, with this collection as sender.
        /// </summary>
        private void OnPrivateChatStateChanged(object sender, PrivateChatStateChangedEventArgs privateChatStateChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref this.PrivateChatStateChanged, privateChatStateChangedEventArgs);
        }

        /// <summary>
        /// Dispatches connector notifications by new state: Incoming needs a request ID and goes to
        /// HandleIncomingChatStateChange, Idle goes to HandleIdleChatStateChange with its reason,
        /// and any other state is logged as an error and dropped. The requester ID serves as the
        /// chat ID throughout.
        /// </summary>
        private void OnIncomingChatStateChanged(object sender, IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs)
        {
            var newChatState = incomingChatStateChangedEventArgs.NewChatState;
            var requesterId = incomingChatStateChangedEventArgs.RequesterId;
            var changeReason = incomingChatStateChangedEventArgs.ChangeReason;
            var incomingChatMetadata = incomingChatStateChangedEventArgs.Metadata;
            var requestId = incomingChatStateChangedEventArgs.Request;

            Logger.Verbose(
                "Handling incoming chat state changed in private chat '{0}' with new state '{1}', change reason '{2}', request ID '{3}', and metadata '{4}' by updating chat state model.",
                requesterId,
                newChatState,
                changeReason,
                requestId?.ToString() ?? "<none>",
                string.Join(", ", incomingChatMetadata));

            switch (newChatState)
            {
                case IncomingChatState.Incoming:

                    // An incoming chat without a request ID could not be accepted later, since
                    // AcceptChatRequest needs one, so it is rejected before any model is touched.
                    if (requestId == null)
                    {
                        Logger.Error(
                            "Cannot handle incoming chat state change for chat '{0}' to incoming as there is no associated request ID.",
                            requesterId);

                        return;
                    }

                    this.HandleIncomingChatStateChange(requesterId, requestId, incomingChatMetadata);

                    break;

                case IncomingChatState.Idle:

                    this.HandleIdleChatStateChange(requesterId, changeReason);

                    break;

                default:

                    Logger.Error(
                        "Failed to handle incoming chat state change for chat '{0}' with unknown state '{1}'.",
                        requesterId,
                        newChatState);

                    return;
            }
        }

        /// <summary>
        /// Registers the requester as a user if unknown and applies a display name from the first
        /// ChatDisplayNameMetadata. It then ensures the chat exists and marks it Incoming with the
        /// first MessageMetadata message, or null, plus the request ID. For example, metadata with
        /// one display name and no message yields an Incoming model with a null message and an
        /// empty snippet.
        /// </summary>
        private void HandleIncomingChatStateChange(string chatId, IRequestId requestId, IEnumerable<IIncomingChatMetadata> incomingChatMetadata)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));
            AssertionHelper.NotNull(requestId, nameof(requestId));
            AssertionHelper.NotNull(incomingChatMetadata, nameof(incomingChatMetadata));

            if (!this.usersModel.UserExists(chatId))
            {
                this.usersModel.AddUser(chatId);
            }

            var displayNameMetadata = incomingChatMetadata.OfType<ChatDisplayNameMetadata>().FirstOrDefault();

            if (displayNameMetadata != null)
            {
                this.usersModel.GetModel(chatId).UpdateDisplayName(displayNameMetadata.DisplayName);
            }

            var messageMetadata = incomingChatMetadata.OfType<MessageMetadata>().FirstOrDefault();

            // The snippet is built only for its length in the log lines below; the model receives
            // the raw message.
            var messageSnippet = messageMetadata == null ? string.Empty : this.messageSnippetGenerator.GenerateSnippet(messageMetadata.Message);

            // For a new chat, the state model is expected to appear through the conversation's
            // ModelAdded notification, and the GetModel call below depends on it.
            if (!this.HasModel(chatId))
            {
                Logger.Verbose(
                    "Handling incoming private chat state change for new private chat '{0}' by ensuring a conversation exists and updating state to '{1}' with request ID '{2}' and message length '{3}'.",
                    chatId,
                    PrivateChatState.Incoming,
                    requestId,
                    messageSnippet.Length);

                this.EnsureConversationMessagesModelExists(chatId);
            }
            else
            {
                Logger.Verbose(
                    "Handling incoming private chat state change for existing private chat '{0}' by updating state to '{1}' with request ID '{2}' and message length '{3}'.",
                    chatId,
                    PrivateChatState.Incoming,
                    requestId,
                    messageSnippet.Length);
            }

            this.GetModel(chatId).UpdateState(PrivateChatState.Incoming, messageMetadata?.Message, requestId);
        }

        /// <summary>
        /// Only two reasons change the model's lifecycle. CanceledRemotely keeps, resets or
        /// discards the chat depending on its content, and AcceptedLocally makes the chat
        /// Established, creating it if needed. Any other reason is logged and ignored.
        /// </summary>
        private void HandleIdleChatStateChange(string chatId, IncomingChatStateChangeReason changeReason)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));

            switch (changeReason)
            {
                // Handle only idle state changes that are relevant to the lifecycle of the private chat model.
                case IncomingChatStateChangeReason.CanceledRemotely:

                    if (!this.HasModel(chatId))
                    {
                        Logger.Verbose(
                            "Ignoring incoming state change to idle for non-existent private chat '{0}' as the state changed due to '{1}'.",
                            chatId,
                            changeReason);

                        return;
                    }

                    var privateChatStateModel = this.GetModel(chatId);

                    var oldRequestId = privateChatStateModel.CurrentIncomingRequestId;

                    // A cancelled request on a chat that already holds messages leaves the chat
                    // Established, keeping the previous request ID on the model.
                    if (this.messagesModelCollection.HasModel(chatId) && this.messagesModelCollection.GetModel(chatId).HasMessages())
                    {
                        Logger.Verbose(
                            "Handling incoming state change to idle for existing non-empty private chat '{0}' due to '{1}' by updating state to '{2}' with current incoming request ID '{3}'.",
                            chatId,
                            changeReason,
                            PrivateChatState.Established,
                            oldRequestId?.ToString() ?? "<none>");

                        privateChatStateModel.UpdateState(PrivateChatState.Established, null, oldRequestId);
                    }
                    else if (privateChatStateModel.PersistentFlushHasEverOccurred)
                    {
                        Logger.Verbose(
                            "Handling incoming state change to idle for existing flushed private chat '{0}' due to '{1}' by updating state to '{2}' with current incoming request ID '{3}'.",
                            chatId,
                            changeReason,
                            PrivateChatState.Established,
                            oldRequestId?.ToString() ?? "<none>");

                        // With no messages but an earlier persistent flush, the chat is kept and
                        // set to Idle rather than removed.
                        privateChatStateModel.UpdateState(PrivateChatState.Idle, null, privateChatStateModel.CurrentIncomingRequestId);
                    }
                    else
                    {
                        // The incoming private chat was all in memory so remove chat state and conversation model.

                        Logger.Verbose(
                            "Handling incoming state change to idle for existing non-flushed and empty private chat '{0}' due to '{1}' removing private chat and conversation models.",
                            chatId,
                            changeReason,
                            PrivateChatState.Established,
                            oldRequestId?.ToString() ?? "<none>");

                        // With neither messages nor a flush there is nothing of the chat to keep:
                        // it is closed first, then its state and conversation models are removed.
                        this.CloseChat(chatId);

                        this.RemovePrivateChatStateModel(chatId);

                        this.messagesModelCollection.RemoveConversation(chatId);
                    }

                    break;

                case IncomingChatStateChangeReason.AcceptedLocally:

                    IPrivateChatStateModel acceptedChatStateModel;

                    // Stays null for a chat created here, since it never had an incoming request.
                    // For an existing chat, the model's current request ID is carried over.
                    IRequestId currentRequestId = null;

                    if (!this.HasModel(chatId))
                    {
                        Logger.Verbose(
                            "Handling incoming state change to idle for non-existent private chat '{0}' due to '{1}' by adding model and updating state to '{2}' with no current request ID.",
                            chatId,
                            changeReason,
                            PrivateChatState.Established);

                        // Creating the conversation leads to the state model through
                        // OnConversationMessagesModelAdded, and GetModel then reads that model.
                        this.EnsureConversationMessagesModelExists(chatId);

                        acceptedChatStateModel = this.GetModel(chatId);
                    }
                    else
                    {
                        acceptedChatStateModel = this.GetModel(chatId);

                        currentRequestId = acceptedChatStateModel.CurrentIncomingRequestId;

                        Logger.Verbose(
                            "Handling incoming state change to idle for existing private chat '{0}' due to '{1}' by updating state to '{2}' with current incoming request ID '{3}'.",
                            chatId,
                            changeReason,
                            PrivateChatState.Established,
                            currentRequestId?.ToString() ?? "<none>");
                    }

                    acceptedChatStateModel.UpdateState(PrivateChatState.Established, null, currentRequestId);

                    break;

                default:

                    Logger.Verbose(
                        "Ignoring incoming state change to idle for private chat '{0}' as the change reason '{1}' is not relevant to the lifecycle of the private chat model.",
                        chatId,
                        changeReason,
                        PrivateChatState.Established);

                    break;
            }
        }

        /// <summary>
        /// Creates a state model for a newly added conversation only if the resolver reports the
        /// chat as Private and no state model already exists. The model is built by the factory
        /// from the conversation's messages model and registered through AddModel.
        /// </summary>
        private void OnConversationMessagesModelAdded(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            var id = modelChangedEventArgs.ModelId;

            Logger.Verbose(
                "Beginning processing notification of addition of conversation messages model for chat '{0}' by determining whether private chat state model should be added.",
                id);

            var chatType = this.chatTypeResolver.GetChatType(id);

            if (chatType != ChatType.Private)
            {
                Logger.Verbose(
                    "Abandoning adding private chat state model for newly added conversation messages model '{0}' as the type of the chat has been determined as '{1}'.",
                    id,
                    chatType);

                return;
            }

            // Keeps at most one state model per chat ID.
            if (this.HasModel(id))
            {
                Logger.Verbose(
                    "Abandoning adding private chat state model for newly added private conversation messages model '{0}' as a model already exists.",
                    id,
                    chatType);

                return;
            }

            Logger.Verbose(
                "Adding new private chat state model for newly added private conversation messages model '{0}' as no model exists.",
                id,
                chatType);

            var model = this.privateChatStateModelFactory.CreatePrivateChatStateModel(id, this.messagesModelCollection.GetModel(id));

            this.AddModel(id, model);
        }

        /// <summary>
        /// Mirrors the addition path: when a conversation is removed, its state model, if any, is
        /// removed too.
        /// </summary>
        private void OnConversationMessagesModelRemoved(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            var id = modelChangedEventArgs.ModelId;

            if (!this.HasModel(id))
            {
                Logger.Verbose(
                    "Ignoring notification of removal of conversation messages model for chat '{0}' as no private chat state model exists.",
                    id);

                return;
            }

            Logger.Verbose(
                "Processing notification of removal of conversation messages model for private chat '{0}' by removing private chat state model.",
                id);

            this.RemoveModel(id);
        }
    }
}
