namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    /// Keeps one unread count model per conversation, following the conversation messages models.
    /// </summary>
    internal sealed class ConversationUnreadCountModelCollection
        : AbstractModelDependentCollection<IConversationUnreadCountModel, IConversationMessagesModel>,
        IConversationUnreadCountModelCollection
    {
        private static readonly IMessageSelector<ConversationMessageItem> MessageSelector = new ConversationMessageSelector();

        private readonly ISessionStateModel sessionStateModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationUnreadCountModelCollection"/> class.
        /// </summary>
        /// <param name="conversationMessagesModelCollection">The conversation messages models.</param>
        /// <param name="sessionStateModel">The state of the session.</param>
        public ConversationUnreadCountModelCollection(IModelCollection<IConversationMessagesModel> conversationMessagesModelCollection, ISessionStateModel sessionStateModel)
            : base(conversationMessagesModelCollection, "conversation unread counts", "ConversationUnreadCountModelCollection")
        {
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));

            this.sessionStateModel = sessionStateModel;
        }

        /// <inheritdoc />
        protected override IConversationUnreadCountModel CreateModel(string modelId, IConversationMessagesModel underlyingModel)
        {
            AssertionHelper.NotNull(underlyingModel, nameof(underlyingModel));

            return new UnreadCountModel<ConversationMessageItem, ConversationMessagesModelState>(underlyingModel, MessageSelector, this.sessionStateModel, Enumerable.Empty<string>());
        }

        /// <inheritdoc />
        protected override void CleanUpModel(IConversationUnreadCountModel model)
        {
            model.Dispose();
        }
    }
}
