using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Collection for conversation message summary models. 
    /// Responsible for managing where conversation message summary models should be added and removed.
    /// </summary>
    internal sealed class ConversationMessageSummaryModelCollection : AbstractModelCollection<IConversationMessageSummaryModel>, IConversationMessageSummaryModelCollection
    {
        /// <summary>
        /// A <see cref="IConversationMessagesModelCollection"/>.
        /// </summary>
        private readonly IConversationMessagesModelCollection conversationMessagesModelCollection;
        
        /// <summary>
        /// A <see cref="IModelCollection{T}"/>
        /// </summary>
        private readonly IModelCollection<IFilterMessagesModel> filterMessagesModelCollection;
        
        /// <summary>
        /// A <see cref="IConversationMessageSummaryModelFactory"/>.
        /// </summary>
        private readonly IConversationMessageSummaryModelFactory conversationMessagesSummaryModelFactory;

        /// <summary>
        /// Initialises a new instance of <see cref="ConversationMessageSummaryModelCollection"/> with the specified parameters.
        /// </summary>
        /// <param name="conversationMessagesModelCollection">A <see cref="IConversationMessagesModelCollection"/>.</param>
        /// <param name="filterMessagesModelCollection">A <see cref="IModelCollection{T}"/>.</param>
        /// <param name="conversationMessagesSummaryModelFactory">A <see cref="IConversationMessageSummaryModelFactory"/>.</param>
        public ConversationMessageSummaryModelCollection(IConversationMessagesModelCollection conversationMessagesModelCollection, IModelCollection<IFilterMessagesModel> filterMessagesModelCollection, IConversationMessageSummaryModelFactory conversationMessagesSummaryModelFactory)
            : base("conversation message summary", "ConversationMessageSummaryModelCollection")
        {
            // validate
            AssertionHelper.NotNull(conversationMessagesModelCollection, "conversationMessagesModelCollection");
            AssertionHelper.NotNull(filterMessagesModelCollection, "filterMessagesModelCollection");
            AssertionHelper.NotNull(conversationMessagesSummaryModelFactory, "conversationMessagesSummaryModelFactory");

            // store state
            this.conversationMessagesModelCollection = conversationMessagesModelCollection;
            this.filterMessagesModelCollection = filterMessagesModelCollection;
            this.conversationMessagesSummaryModelFactory = conversationMessagesSummaryModelFactory;
            
            // register for events
            this.conversationMessagesModelCollection.ModelAdded += ConversationMessagesModelAdded;
            this.conversationMessagesModelCollection.ModelRemoved += ConversationMessagesModelRemoved;

            this.filterMessagesModelCollection.ModelAdded += FilterMessagesModelAdded;
            this.filterMessagesModelCollection.ModelRemoved += ConversationMessagesModelRemoved;
        }

        #region Event handling

        /// <summary>
        /// Handles when a model has been added to the conversation model collection.
        /// </summary>
        private void ConversationMessagesModelAdded(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            // The summary uses the same id as the messages model, so removal by that id finds it
            // later.
            Logger.Info("Conversations messages model added.");
            string modelId = modelChangedEventArgs.ModelId;
            // The model is looked up by id from the source collection at event time; it is assumed
            // present because the event just reported adding it.
            IConversationMessagesModel conversationMessagesModel = conversationMessagesModelCollection.GetModel(modelChangedEventArgs.ModelId);
            IConversationMessageSummaryModel conversationMessageSummaryModel = conversationMessagesSummaryModelFactory.CreateConversationMessageSummaryModel(conversationMessagesModel);
            AddModel(modelId, conversationMessageSummaryModel);
        }

        /// <summary>
        /// Handles when a model has been removed to the conversation model collection.
        /// </summary>
        private void ConversationMessagesModelRemoved(object sender, ModelChangedEventArgs eventArgs)
        {
            // Removal from both the conversation and the filter collection is handled here, since
            // their summaries share one key space.
            AssertionHelper.NotNull(eventArgs.ModelId, "ModelId");

            // Removal is tolerant of unknown ids so that a removal without a matching add, or a
            // repeated one, does not throw.
            if (!HasModel(eventArgs.ModelId))
            {
                Logger.Verbose("Ignoring request to remove conversation summary messages model for conversation '{0}' as no conversation summary model exists.", eventArgs.ModelId);
                return;
            }

            Logger.Verbose("Removing conversation messages summary model for conversation '{0}' and raising conversation summary removed event.", eventArgs.ModelId);
            RemoveModel(eventArgs.ModelId);
        }

        /// <summary>
        /// Handles when a model has been added to the filter model collection.
        /// </summary>
        private void FilterMessagesModelAdded(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            Logger.Info("Filter messages model added.");
            string modelId = modelChangedEventArgs.ModelId;
            // Filter and conversation summaries share one key space, so a filter id equal to a
            // conversation id would clash in AddModel.
            IFilterMessagesModel filterMessagesModel = filterMessagesModelCollection.GetModel(modelId);
            IConversationMessageSummaryModel conversationMessageSummaryModel = conversationMessagesSummaryModelFactory.CreateConversationMessageSummaryModel(filterMessagesModel);
            AddModel(modelId, conversationMessageSummaryModel);    
        }

        #endregion
    }
}
