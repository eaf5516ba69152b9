namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    /// Keeps one unread count model per conversation, following the conversation messages models; new
    /// unread messages of a conversation are reported as matching the filters whose matchers take them.
    /// </summary>
    internal sealed class ConversationUnreadCountModelCollection
        : AbstractModelDependentCollection<IConversationUnreadCountModel, IConversationMessagesModel>,
        IConversationUnreadCountModelCollection
    {
        private static readonly IMessageSelector<ConversationMessageItem> MessageSelector = new ConversationMessageSelector();

        private readonly ISessionStateModel sessionStateModel;

        private readonly IFilterSettingsModelCollection filterSettingsModelCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationUnreadCountModelCollection"/> class.
        /// </summary>
        /// <param name="conversationMessagesModelCollection">The conversation messages models.</param>
        /// <param name="sessionStateModel">The state of the session.</param>
        /// <param name="filterSettingsModelCollection">The filters, whose matchers decide which filters new messages match.</param>
        public ConversationUnreadCountModelCollection(IModelCollection<IConversationMessagesModel> conversationMessagesModelCollection, ISessionStateModel sessionStateModel, IFilterSettingsModelCollection filterSettingsModelCollection)
            : base(conversationMessagesModelCollection, "conversation unread counts", "ConversationUnreadCountModelCollection")
        {
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(filterSettingsModelCollection, nameof(filterSettingsModelCollection));

            this.sessionStateModel = sessionStateModel;
            this.filterSettingsModelCollection = filterSettingsModelCollection;
        }

        /// <inheritdoc />
        protected override IConversationUnreadCountModel CreateModel(string modelId, IConversationMessagesModel underlyingModel)
        {
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            return new UnreadCountModel<ConversationMessageItem, ConversationMessagesModelState>(underlyingModel, MessageSelector, this.sessionStateModel, messages => this.GetMatchedFilterIds(modelId, messages));
        }

        /// <inheritdoc />
        protected override void CleanUpModel(IConversationUnreadCountModel model)
        {
            model.Dispose();
        }

        /// <summary>
        /// Gets the IDs of the filters whose matchers take any of the given messages of the conversation, as the filter
        /// messages models take them.
        /// </summary>
        private IEnumerable<string> GetMatchedFilterIds(string conversationId, IEnumerable<ConversationMessageItem> messages)
        {
            return this.filterSettingsModelCollection.ModelIds
                .Select(this.filterSettingsModelCollection.GetModel)
                .Where(filter => filter.MessageMatcher.IsMatch(conversationId) && messages.Any(message => filter.MessageMatcher.IsMatch(conversationId, message)))
                .Select(filter => filter.Id);
        }
    }
}
