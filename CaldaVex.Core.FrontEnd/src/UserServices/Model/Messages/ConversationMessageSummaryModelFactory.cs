using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Factory for creating conversation message summary models.
    /// </summary>
    internal sealed class ConversationMessageSummaryModelFactory : IConversationMessageSummaryModelFactory
    {
        /// <summary>
        /// A <see cref="IMessageSelector{T}"/>.
        /// </summary>
        private static readonly IMessageSelector<ConversationMessageItem> ConversatioMessageSelector = new ConversationMessageSelector();

        /// <summary>
        /// A <see cref="IMessageSelector{T}"/>.
        /// </summary>
        private static readonly IMessageSelector<FilteredItem> FilteredItemMessageSelector = new FilterMessageSelector();

        /// <summary>
        /// A <see cref="IMessageSnippetGenerator"/>.
        /// </summary>
        private readonly IMessageSnippetGenerator mobileMessageSnippetGenerator;

        /// <summary>
        /// Initialises a new instance of <see cref="ConversationMessageSummaryModelFactory"/> with the specified parameters.
        /// </summary>
        /// <param name="mobileMessageSnippetGenerator">A <see cref="IMessageSnippetGenerator"/>.</param>
        public ConversationMessageSummaryModelFactory(IMessageSnippetGenerator mobileMessageSnippetGenerator)
        {
            // validate
            AssertionHelper.NotNull(mobileMessageSnippetGenerator, "mobileMessageSnippetGenerator");

            // The same snippet generator is shared by every summary model this factory creates.
            this.mobileMessageSnippetGenerator = mobileMessageSnippetGenerator;
        }

        /// <summary>
        /// See <see cref="IConversationMessageSummaryModelFactory.CreateConversationMessageSummaryModel"/> for more information.
        /// </summary>
        public IConversationMessageSummaryModel CreateConversationMessageSummaryModel(IConversationMessagesModel conversationMessagesModel)
        {
            // The selectors are static and stateless here, so sharing them across all summary
            // models is intended.
            return new ConversationMessageSummaryModel<ConversationMessageItem, ConversationMessagesModelState>(conversationMessagesModel, ConversatioMessageSelector, this.mobileMessageSnippetGenerator);
        }

        /// <summary>
        /// See <see cref="IConversationMessageSummaryModelFactory.CreateConversationMessageSummaryModel"/> for more information.
        /// </summary>
        public IConversationMessageSummaryModel CreateConversationMessageSummaryModel(IFilterMessagesModel filterMessagesModel)
        {
            return new ConversationMessageSummaryModel<FilteredItem, FilterMessagesModelState>(filterMessagesModel, FilteredItemMessageSelector, this.mobileMessageSnippetGenerator);
        }
    }
}
