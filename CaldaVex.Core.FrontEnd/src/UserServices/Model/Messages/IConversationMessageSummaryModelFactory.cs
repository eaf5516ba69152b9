namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using Filters;

    /// <summary>
    /// A factory for producing <see cref="IConversationMessageSummaryModel"/> instances.
    /// </summary>
    internal interface IConversationMessageSummaryModelFactory
    {
        /// <summary>
        /// Create a <see cref="IConversationMessageSummaryModel"/>.
        /// <param name="conversationMessagesModel">The conversation messages model to create the conversation message summary model for.</param>
        /// <returns>A conversation message summary model.</returns>
        IConversationMessageSummaryModel CreateConversationMessageSummaryModel(IConversationMessagesModel conversationMessagesModel);

        /// <summary>
        /// Create a <see cref="IConversationMessageSummaryModel"/>.
        /// <param name="filterMessagesModel">The filter messages model to create the conversation message summary model for.</param>
        /// <returns>A conversation message summary model.</returns>
        IConversationMessageSummaryModel CreateConversationMessageSummaryModel(IFilterMessagesModel filterMessagesModel);
    }
}
