/*
 * Keeps one messages model per conversation and routes connector traffic into those models. Each
 * model is stored twice: under its conversation ID in the base collection, and under its connector
 * conversation ID in a private dictionary. AddConversation creates a model through the factory,
 * initializes it and subscribes to its events. The MessagesChanged and StateChanged events of
 * every model are re-raised as this collection's own events. Incoming connector messages are
 * looked up by chat ID, and a model is created first when none exists. CleanUpModel reverses the
 * registration, and DoDispose detaches the connector handler.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Ucma;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Generic;

using CollaborationModel = CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <see cref="IConversationMessagesModelCollection"/>
    /// <remarks>
    /// This type receives from the connector the messages associated with the connector's conversations,
    /// and adds those messages to this type's conversation messages models, wrapped in a <see cref="IConversationMessagesModel"/>,
    /// as necessary.
    /// </remarks>
    internal sealed class ConversationMessagesModelCollection : AbstractModelCollection<IConversationMessagesModel>, IConversationMessagesModelCollection
    {
        #region Private members

        /// <summary>
        /// Second index over the same models, keyed by connector conversation ID. OnMessageReceived
        /// uses it to find a model from a chat ID.
        /// </summary>
        private readonly   Dictionary<string, IConversationMessagesModel>   modelsByConnectorConversationId;

        /// <summary>
        /// Builds every model this collection adds.
        /// </summary>
        private readonly   IConversationMessagesModelFactory                conversationMessagesModelFactory;
        
        /// <summary>
        /// Passed unchanged to the factory as the maximum message count of each new model.
        /// </summary>
        private readonly   int                                              maxHistoryLength;

        /// <summary>
        /// Source of MessageReceived notifications. The handler attached in the constructor is
        /// removed in DoDispose.
        /// </summary>
        private readonly   IShimmableConnector                               connector;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connector">The connector to use.</param>
        /// <param name="conversationMessagesModelFactory">The conversation messages model factory.</param>
        /// <param name="maxHistoryLength">The conversation history limit.</param>
        public ConversationMessagesModelCollection(
            IShimmableConnector                connector, 
            IConversationMessagesModelFactory  conversationMessagesModelFactory,
            int                                 maxHistoryLength) : base("conversation", nameof(ConversationMessagesModelCollection))
        {
            AssertionHelper.NotNull(conversationMessagesModelFactory, nameof(conversationMessagesModelFactory));
            AssertionHelper.NotNull(connector, nameof(connector));

            this.conversationMessagesModelFactory = conversationMessagesModelFactory;
            this.maxHistoryLength = maxHistoryLength;
            this.connector = connector;

            // Connector IDs compare without regard to case, so chat IDs "Chat-A" and "chat-a"
            // resolve to the same model.
            modelsByConnectorConversationId = new Dictionary<string, IConversationMessagesModel>(StringComparer.OrdinalIgnoreCase);
            
            // Subscribing here means messages can create models as soon as the collection exists.
            // This lasts until DoDispose unsubscribes.
            this.connector.MessageReceived  += OnMessageReceived;
        }
        #endregion

        #region IConversationMessagesModelCollection Members

        /// <see cref="IConversationMessagesModelCollection.MessagesChanged"/>
        public event EventHandler<MessagesChangedEventArgs<ConversationMessageItem>> MessagesChanged;

        /// <see cref="IConversationMessagesModelCollection.StateChanged"/>
        public event EventHandler<MessagesModelStateChangedEventArgs<ConversationMessagesModelState>> StateChanged;

        /// <see cref="IConversationMessagesModelCollection.AddConversation"/>
        public void AddConversation(string conversationId, string connectorConversationId)
        {
            // Both IDs must be non-null and non-empty before any state is touched.
            AssertionHelper.NotNullOrEmpty(conversationId,          nameof(conversationId));
            AssertionHelper.NotNullOrEmpty(connectorConversationId, nameof(connectorConversationId));

            // A second AddConversation for the same conversation ID throws instead of replacing
            // the existing model.
            if (HasModel(conversationId))
            {
                throw new InvalidModelStateException(
                    "Cannot add messages model for conversation with ID '" + conversationId + "' " +
                    "as the conversation already exists.");
            }
            
            Logger.Verbose("Adding and initializing new conversation messages model for conversation '{0}' with max message count '{1}'.", conversationId, maxHistoryLength);

            // The factory receives both IDs plus the collection-wide history limit.
            IConversationMessagesModel newModel = conversationMessagesModelFactory.CreateConversationMessagesModel(conversationId, connectorConversationId, maxHistoryLength);
            
            // The model is initialized before it is attached or stored in either lookup.
            newModel.Initialize();
            // These handlers bubble the model's changes up to this collection. CleanUpModel
            // detaches them again.
            newModel.MessagesChanged += OnConversationMessagesChanged;
            newModel.StateChanged    += OnConversationStateChanged;

            // Goes through the override below, so the model is registered under both IDs.
            AddModel(conversationId, newModel);
        }
        
        /// <see cref="IConversationMessagesModelCollection.RemoveConversation"/>
        public void RemoveConversation(string conversationId)
        {
            // Only null is rejected here. An unknown ID is logged and ignored rather than treated
            // as an error.
            AssertionHelper.NotNull(conversationId, nameof(conversationId));
            
            if (!HasModel(conversationId))
            {
                Logger.Verbose("Ignoring request to remove conversation messages model for conversation '{0}' as no conversation model exists.", conversationId);
            }
            else
            {
                Logger.Verbose("Removing conversation messages model for conversation '{0}' and raising conversation removed event.", conversationId);
                
                // Removes the model by conversation ID. The connector-ID entry is dropped in
                // CleanUpModel.
                RemoveModel(conversationId);
            }
        }
        #endregion

        #region Protected overrides

        /// <see cref="AbstractModelCollection{T}.DoDispose"/>
        protected override void DoDispose()
        {
            base.DoDispose();
            
            // After this, connector messages no longer reach OnMessageReceived, so no new models
            // are created for them.
            connector.MessageReceived -= OnMessageReceived;
        }
        
        /// <see cref="AbstractModelCollection{T}.AddModel"/>
        protected override void AddModel(string modelId, IConversationMessagesModel model)
        {
            // Each model must be registered in both lookups; CleanUpModel removes the second entry
            // so the two stay in step. The connector ID goes first, so a duplicate throws before
            // the base collection holds the rejected model.
            modelsByConnectorConversationId.Add(model.ConnectorConversationId, model);

            base.AddModel(modelId, model);
        }

        /// <see cref="AbstractModelCollection{T}.CleanUpModel"/>
        protected override void CleanUpModel(IConversationMessagesModel model)
        {
            // The model is needed for its connector ID and for detaching its handlers.
            AssertionHelper.NotNull(model, "model");
            
            // Keeps the connector-ID lookup in step with the base collection once a model leaves.
            modelsByConnectorConversationId.Remove(model.ConnectorConversationId);

            model.MessagesChanged -= OnConversationMessagesChanged;
            model.StateChanged    -= OnConversationStateChanged;
            
            // The collection owns every model it created, so it disposes each one it cleans up.
            model.Dispose();
        }
        #endregion

        #region Private methods

        private void OnConversationMessagesChanged(object sender, MessagesChangedEventArgs<ConversationMessageItem> messagesChangedEventArgs)
        {
            // Re-raises a model's message change with this collection passed as the sender
            // argument.
            EventUtilities.SafeRaise(this, ref MessagesChanged, messagesChangedEventArgs);
        }
        
        private void OnConversationStateChanged(object sender, MessagesModelStateChangedEventArgs<ConversationMessagesModelState> messagesModelStateChangedEventArgs)
        {
            // Same forwarding as above, applied to a model's state changes.
            EventUtilities.SafeRaise(this, ref StateChanged, messagesModelStateChangedEventArgs);
        }
        
        /// <summary>
        /// Routes one incoming message to its model, creating the model on demand. For example, a
        /// message in chat "c7" with no model triggers AddConversation("c7", "c7"), which fills
        /// both lookups. The message is then added as a one-item sequence with reason
        /// MessagesReceived.
        /// </summary>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            // For IM messages the conversation ID might be the same as the chat ID
            string conversationId = messageReceivedEventArgs.ChatId;
            CollaborationModel.Messages.IMessage message = messageReceivedEventArgs.Message;

            if (!modelsByConnectorConversationId.ContainsKey(conversationId))
            {
                // This client application likely isn't managing retrieval of this conversation,
                // therefore we need to add a model for it in order to receive conversation messages.
                Logger.Verbose("Processing notification of newly received message '{0}' in conversation '{1}' by adding new conversation model as no conversation model exists. The message will be immediately added.", message, conversationId);

                AddConversation(conversationId, conversationId);
            }
            else
            {
                Logger.Verbose("Processing notification of newly received message '{0}' in conversation '{1}' by immediately adding messages as a conversation model already exists.", message, conversationId);
            }

            // The indexer succeeds in both branches: either the key already existed, or
            // AddConversation has just added it through the AddModel override.
            modelsByConnectorConversationId[conversationId].AddMessages(message.ToEnumerable(), MessagesChangeReason.MessagesReceived);
        }
        #endregion
    }
}
