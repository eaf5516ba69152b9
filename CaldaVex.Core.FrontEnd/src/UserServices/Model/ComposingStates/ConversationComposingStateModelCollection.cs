/*
 * Keeps one composing state model per conversation, following the lifetime of the conversation
 * messages model collection. When that collection raises ModelAdded, the handler reads the
 * messages model's connector conversation identifier and asks the factory for a composing state
 * model stored under the same conversation identifier. ModelRemoved removes that model again.
 * Every created model shares the one connector and filters its events by its own connector
 * conversation identifier. Disposal detaches this collection from the messages collection events,
 * and each model is disposed through CleanUpModel.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates
{
    /// <summary>
    /// A collection of conversation composing state models.
    /// </summary>
    internal sealed class ConversationComposingStateModelCollection : AbstractModelCollection<IConversationComposingStateModel>, IConversationComposingStateModelCollection
    {
        #region Fields

        /// <summary>
        /// Shared by every model this collection creates; it is only passed through the factory,
        /// never used here directly.
        /// </summary>
        private readonly IConnector connector;
        private readonly IConversationComposingStateModelFactory conversationComposingStateModelFactory;
        /// <summary>
        /// Supplies the conversation lifetimes, through added and removed events subscribed from
        /// construction until DoDispose.
        /// </summary>
        private readonly IConversationMessagesModelCollection conversationMessageModelCollection;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the ConversationComposingStateModelCollection class.
        /// </summary>
        /// <param name="connector">
        /// The connector used to communicate with external services.
        /// </param>
        /// <param name="conversationComposingStateModelFactory">
        /// The factory used to create conversation composing state models.
        /// </param>
        /// <param name="conversationMessageModelCollection">
        /// The collection of models containing messages for each conversation in which the current user is participating.
        /// </param>
        public ConversationComposingStateModelCollection(IConnector connector,
                                                      IConversationComposingStateModelFactory conversationComposingStateModelFactory,
                                                      IConversationMessagesModelCollection conversationMessageModelCollection) :
            base("conversation composing states", "ConversationComposingStateModelCollection")
        {
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(conversationComposingStateModelFactory, "conversationComposingStateModelFactory");
            AssertionHelper.NotNull(conversationMessageModelCollection, "conversationMessageModelCollection");

            this.connector = connector;
            this.conversationComposingStateModelFactory = conversationComposingStateModelFactory;
            this.conversationMessageModelCollection = conversationMessageModelCollection;

            // Nothing walks models already in the messages collection, so only conversations added
            // after this subscription get a composing state model.
            this.conversationMessageModelCollection.ModelAdded += this.OnConversationMessagesModelAdded;
            this.conversationMessageModelCollection.ModelRemoved += this.OnConversationMessagesModelRemoved;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Cleans up resources used by the instance.
        /// </summary>
        protected override void DoDispose()
        {
            // Without detaching, the messages collection would keep this disposed collection
            // reachable and keep invoking these handlers.
            this.conversationMessageModelCollection.ModelAdded -= this.OnConversationMessagesModelAdded;
            this.conversationMessageModelCollection.ModelRemoved -= this.OnConversationMessagesModelRemoved;
        }

        #endregion

        #region AbstractModelCollection<IConversationComposingStateModel> Overrides

        /// <summary>
        /// Cleans up the specified model.
        /// </summary>
        /// <param name="model">The model to clean up.</param>
        protected override void CleanUpModel(IConversationComposingStateModel model)
        {
            AssertionHelper.NotNull(model, "model");
            // Disposing the model unsubscribes it from the connector's ComposingStateChanged
            // event, so a removed conversation stops tracking composing users.
            model.Dispose();
        }

        #endregion

        #region Methods

        private void AddConversationComposingStateModel(string conversationId, string connectorConversationId)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            AssertionHelper.NotNullOrEmpty(connectorConversationId, "connectorConversationId");

            // A repeated ModelAdded for the same conversation is ignored, so this collection never
            // attaches a second handler to the connector for one conversation.
            if (this.HasModel(conversationId))
            {
                Logger.Verbose("Ignoring request to add new composing state model for conversation '{0}' as a model already exists.", conversationId);
                return;
            }

            Logger.Verbose("Adding and initializing new conversation composing state model for conversation '{0}'.", conversationId);

            // The model subscribes to the connector in its own constructor, so it tracks composing
            // events from creation, even before AddModel stores it.
            IConversationComposingStateModel model = this.conversationComposingStateModelFactory
                .CreateConversationComposingStateModel(conversationId, connectorConversationId, this.connector);

            this.AddModel(conversationId, model);
        }

        #endregion

        #region Messages Model Collection Event Handling

        private void OnConversationMessagesModelAdded(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            string conversationId = modelChangedEventArgs.ModelId;
            // Relies on the messages model being retrievable under this id when ModelAdded is
            // raised; its ConnectorConversationId is then checked for being non-empty by
            // AddConversationComposingStateModel.
            var conversationInformationModel = this.conversationMessageModelCollection.GetModel(conversationId);

            AddConversationComposingStateModel(conversationId, conversationInformationModel.ConnectorConversationId);
        }

        private void OnConversationMessagesModelRemoved(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            string conversationId = modelChangedEventArgs.ModelId;

            // A conversation with no composing model, for instance one added before this
            // collection subscribed, is logged and skipped.
            if (!this.HasModel(conversationId))
            {
                Logger.Verbose("Ignoring request to remove conversation composing state model for conversation '{0}' as no conversation composing state model exists.", conversationId);
                return;
            }

            Logger.Verbose("Removing conversation composing state model for conversation '{0}' and raising conversation composing state model removed event.", conversationId);

            // Both collections use the same conversation identifiers as keys, so this removes the
            // model paired with the removed messages model.
            this.RemoveModel(conversationId);
        }

        #endregion
    }
}
