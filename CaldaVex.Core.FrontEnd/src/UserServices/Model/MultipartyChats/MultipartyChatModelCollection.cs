/*
 * Keeps the multiparty chat models keyed by a model ID and creates them on four paths: local
 * create and escalate calls, and connector events for received invitations and for escalations
 * started elsewhere. Every path goes through AddMultipartyChat, which registers the chat with the
 * participants collection, builds the model through the factory around that participants model,
 * and stores it. The caller then initializes the model for its path and registers the conversation
 * with the messages collection under both IDs. Each chat carries two IDs: the model ID used here
 * and a connector ID taken from the connector or the event. Connector handlers are attached in the
 * constructor and detached in DoDispose.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats
{
    internal sealed class MultipartyChatModelCollection : AbstractModelCollection<IMultipartyChatModel>, IMultipartyChatModelCollection
    {
        private readonly CaldaVex.Core.FrontEnd.UserServices.Model.Messages.IConversationMessagesModelCollection conversationMessagesModelCollection;

        private readonly IMultipartyChatModelFactory multipartyChatModelFactory;

        private readonly CaldaVex.Core.Collaboration.Connectors.IConnector connector;
        /// <summary>
        /// Holds the per-chat participants models; an entry is added before each chat model is
        /// built and removed again in RemoveMultipartyChat.
        /// </summary>
        private readonly CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants.IMultipartyChatParticipantsModelCollection multipartyChatParticipantsModelCollection;
        private readonly CaldaVex.Core.Common.Utilities.IUniqueIdProvider uniqueIdProvider;

        internal MultipartyChatModelCollection(CaldaVex.Core.FrontEnd.UserServices.Model.Messages.IConversationMessagesModelCollection conversationMessagesModelCollection, IMultipartyChatModelFactory multipartyChatModelFactory, CaldaVex.Core.Collaboration.Connectors.IConnector connector, CaldaVex.Core.Common.Utilities.IUniqueIdProvider uniqueIdProvider, CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants.IMultipartyChatParticipantsModelCollection multipartyChatParticipantsModelCollection) : base("multiparty", "MultipartyChatModel")
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(conversationMessagesModelCollection, "conversationMessagesModelCollection");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(multipartyChatModelFactory, "multipartyChatModelFactory");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(connector, "connector");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(multipartyChatParticipantsModelCollection, "multipartyChatParticipantsModelCollection");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
            this.conversationMessagesModelCollection = conversationMessagesModelCollection;
            this.multipartyChatModelFactory = multipartyChatModelFactory;
            this.connector = connector;
            this.multipartyChatParticipantsModelCollection = multipartyChatParticipantsModelCollection;
            this.uniqueIdProvider = uniqueIdProvider;
            // From here on, invitations and escalations reported by the connector become models in
            // this collection; DoDispose removes exactly these two handlers.
            this.connector.MultipartyChatEscalationStarted += this.OnMultipartyChatEscalationStarted;
            this.connector.MultipartyChatInvitationReceived += this.OnMultipartyChatInvitationReceived;
        }

        /// <summary>
        /// Overload for locally started chats: generates a fresh model ID and forwards to the
        /// overload below, whose argument order is ID, subject, then users.
        /// </summary>
        public void CreateMultipartyChat(System.Collections.Generic.IEnumerable<string> userIds, string subject)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(userIds, "userIds");
            this.DisposalFlag.AssertNotDisposed("Cannot create multiparty chat as this instance has been disposed.");
            var multipartyChatId = this.GenerateMultipartyChatId();
            this.CreateMultipartyChat(multipartyChatId, subject, userIds);
        }

        public void CreateMultipartyChat(string multipartyChatId, string subject, System.Collections.Generic.IEnumerable<string> userIds)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(userIds, "userIds");
            this.DisposalFlag.AssertNotDisposed("Cannot create multiparty chat as this instance has been disposed.");
            // Duplicate model IDs are refused before a connector ID is requested or anything is
            // registered with the participant and message collections.
            if (this.HasModel(multipartyChatId))
            {
                throw new InvalidModelStateException("Cannot create multiparty chat with ID '" + multipartyChatId + "' as the chat already exists.");
            }

            // A local create always asks the connector for a new connector ID; it is independent
            // of the model ID.
            var connectorMultipartyChatId = this.connector.CreateMultipartyChatId();
            // Locally created chats start with audio as their active modality, whereas invitations
            // take their modalities from the event.
            var multipartyChatModel = this.AddMultipartyChat(multipartyChatId, connectorMultipartyChatId, subject, CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities.Audio);
            CaldaVex.Core.Common.Logging.Logger.Info("Created a multiparty chat with model ID '{0}' and connector ID '{1}'. The multiparty will be initialized with '{2}' invited users.", multipartyChatId, connectorMultipartyChatId, System.Linq.Enumerable.Count(userIds));
            // The model is already stored in this collection before Create processes the user
            // list, so it can be found by ID during that call.
            multipartyChatModel.Create(userIds);
            // The conversation is registered only after Create returns; if Create throws, the
            // model stays in this collection without a conversation entry.
            this.conversationMessagesModelCollection.AddConversation(multipartyChatId, connectorMultipartyChatId);
        }

        public void JoinMultipartyChat(string multipartyChatId)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            this.DisposalFlag.AssertNotDisposed("Cannot join multiparty chat as this instance has been disposed.");
            // Join and close act only on chats already stored here; an unknown ID throws rather
            // than being ignored.
            if (this.HasModel(multipartyChatId) == false)
            {
                throw new InvalidModelStateException("Cannot join multiparty chat with ID '" + multipartyChatId + "' as the chat does not exist.");
            }

            var multipartyChatModel = this.GetModel(multipartyChatId);
            // This method only resolves the model by ID; the join itself is left to the model's
            // TryJoin.
            multipartyChatModel.TryJoin();
        }

        /// <summary>
        /// The model ID comes from the caller, and a new connector ID is requested; the model then
        /// receives the private chat ID and the participant list to carry out the escalation.
        /// </summary>
        public void EscalateMultipartyChat(string privateChatId, string multipartyChatId, string subject, System.Collections.Generic.IEnumerable<string> participantsIds)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(privateChatId, "privateChatId");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(participantsIds, "participantsIds");
            this.DisposalFlag.AssertNotDisposed("Cannot escalate multiparty chat as this instance has been disposed.");
            var connectorMultipartyChatId = this.connector.CreateMultipartyChatId();
            var multipartyChatModel = this.AddMultipartyChat(multipartyChatId, connectorMultipartyChatId, subject, CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities.Audio);
            multipartyChatModel.EscalateMultipartyChat(privateChatId, participantsIds);
            this.conversationMessagesModelCollection.AddConversation(multipartyChatId, connectorMultipartyChatId);
        }

        public void CloseMultipartyChat(string multipartyChatId)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            this.DisposalFlag.AssertNotDisposed("Cannot close multiparty chat as this instance has been disposed.");
            if (this.HasModel(multipartyChatId) == false)
            {
                throw new InvalidModelStateException("Cannot close multiparty chat with ID '" + multipartyChatId + "' as the chat does not exist.");
            }

            var multipartyChatModel = this.GetModel(multipartyChatId);
            // As with join, the collection only resolves the model; the model itself is not
            // removed here, which is left to RemoveMultipartyChat.
            multipartyChatModel.TryClose();
        }

        public void RemoveMultipartyChat(string multipartyChatId)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            this.DisposalFlag.AssertNotDisposed("Cannot remove multiparty chat as this instance has been disposed.");
            // Removes the chat from all three places the creation paths fill: this collection
            // first, then the conversation messages, then the participants collection.
            this.RemoveModel(multipartyChatId);
            this.conversationMessagesModelCollection.RemoveConversation(multipartyChatId);
            this.multipartyChatParticipantsModelCollection.RemoveMultipartyChat(multipartyChatId);
        }

        protected override void CleanUpModel(IMultipartyChatModel model)
        {
            // The base cleanup runs first, then the model is disposed and logged.
            base.CleanUpModel(model);
            model.Dispose();
            CaldaVex.Core.Common.Logging.Logger.Info("Removed multiparty chat model '{0}'.", model);
        }

        protected override void DoDispose()
        {
            // Detaches the two handlers attached in the constructor, so connector events no longer
            // create models after disposal.
            this.connector.MultipartyChatInvitationReceived -= this.OnMultipartyChatInvitationReceived;
            this.connector.MultipartyChatEscalationStarted -= this.OnMultipartyChatEscalationStarted;
        }

        private void OnMultipartyChatInvitationReceived(object sender, CaldaVex.Core.Collaboration.Connectors.MultipartyChatInvitationReceivedEventArgs multipartyChatInvitationReceivedEventArgs)
        {
            // The connector supplies the connector ID, subject and active modalities, but the
            // model ID is generated locally because no caller provides one.
            var connectorMultipartyChatId = multipartyChatInvitationReceivedEventArgs.MultipartyChatId;
            var multipartyChatId = this.GenerateMultipartyChatId();
            CaldaVex.Core.Common.Logging.Logger.Verbose("Handling multiparty chat invitation with connector ID '{0}' by creating and initializing multiparty chat model with generated ID '{1}'.", connectorMultipartyChatId, multipartyChatId);
            var multipartyChatModel = this.AddMultipartyChat(multipartyChatId, connectorMultipartyChatId, multipartyChatInvitationReceivedEventArgs.Subject, multipartyChatInvitationReceivedEventArgs.ActiveModalities);
            CaldaVex.Core.Common.Logging.Logger.Info("Created multiparty chat model with ID '{0}' and connector ID '{1}'. The multiparty will be initialized as incoming.", multipartyChatId, connectorMultipartyChatId);
            // Incoming chats are initialized as incoming instead of created, and the conversation
            // is registered afterwards, as on the other paths.
            multipartyChatModel.InitializeAsIncoming();
            this.conversationMessagesModelCollection.AddConversation(multipartyChatId, connectorMultipartyChatId);
        }

        private void OnMultipartyChatEscalationStarted(object sender, CaldaVex.Core.Collaboration.Connectors.MultipartyChatEscalationStartedEventArgs multipartyChatEscalationStartedEventArgs)
        {
            var connectorMultipartyChatId = multipartyChatEscalationStartedEventArgs.MultipartyChatId;
            var multipartyChatId = this.GenerateMultipartyChatId();
            CaldaVex.Core.Common.Logging.Logger.Verbose("Handling multiparty chat escalation with connector ID '{0}' by creating and initializing multiparty chat model with generated ID '{1}'.", connectorMultipartyChatId, multipartyChatId);
            // Escalations reported by the connector start with audio as their active modality,
            // like the local create and escalate paths.
            var multipartyChatModel = this.AddMultipartyChat(multipartyChatId, connectorMultipartyChatId, multipartyChatEscalationStartedEventArgs.Subject, CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities.Audio);
            CaldaVex.Core.Common.Logging.Logger.Info("Created multiparty chat model with ID '{0}' and connector ID '{1}'. The multiparty will be initialized as escalating.", multipartyChatId, connectorMultipartyChatId);
            // The event's originator private conversation ID is handed to InitializeAsEscalating.
            multipartyChatModel.InitializeAsEscalating(multipartyChatEscalationStartedEventArgs.OriginatorPrivateConversationId);
            this.conversationMessagesModelCollection.AddConversation(multipartyChatId, connectorMultipartyChatId);
        }

        /// <summary>
        /// Shared creation step for all four paths; it returns the stored model, uninitialized, for
        /// the caller to initialize.
        /// </summary>
        private IMultipartyChatModel AddMultipartyChat(string multipartyChatId, string connectorMultipartyChatId, string subject, CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities activeModalities)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(connectorMultipartyChatId, "multipartyChatId");
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(connectorMultipartyChatId, "connectorMultipartyChatId");
            // Empty or whitespace-only subjects become null, so the factory never receives blank
            // text; for example "   " turns into null while " Plan " is kept unchanged.
            if (string.IsNullOrWhiteSpace(subject))
            {
                subject = null;
            }

            // The participants entry has to exist before GetModel fetches it, because the chat
            // model is built around that participants model.
            this.multipartyChatParticipantsModelCollection.AddMultipartyChat(multipartyChatId, connectorMultipartyChatId);
            var multipartyModel = this.multipartyChatParticipantsModelCollection.GetModel(multipartyChatId);
            var multipartyChatModel = this.multipartyChatModelFactory.CreateMultipartyChatModel(multipartyChatId, connectorMultipartyChatId, subject, multipartyModel, activeModalities);
            // Stored under the Id the created model reports.
            this.AddModel(multipartyChatModel.Id, multipartyChatModel);
            return multipartyChatModel;
        }

        /// <summary>
        /// Builds model IDs for chats that have no caller-supplied ID; if the provider returns
        /// "42", the ID is "server-multiparty:42". Uniqueness rests on the provider.
        /// </summary>
        private string GenerateMultipartyChatId()
        {
            return "server-multiparty:" + this.uniqueIdProvider.GetNewUniqueId();
        }
    }
}
