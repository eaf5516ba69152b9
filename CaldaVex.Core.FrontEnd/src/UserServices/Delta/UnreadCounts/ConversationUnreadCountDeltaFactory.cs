namespace CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts
{
    using CaldaVex.Core.Common.Runtime;
    using Model.PrivateChats;
    using Model.UnreadCounts;

    /// <summary>
    /// Builds the unread count deltas of conversations. The unread count of a private chat goes over
    /// the persistent connection only once the chat's own state has, so the client never gets the
    /// count of a chat it does not know; group and multiparty counts flush at any time.
    /// </summary>
    internal sealed class ConversationUnreadCountDeltaFactory : IUnreadCountDeltaFactory
    {
        private readonly IPrivateChatStateModelCollection privateChatStates;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationUnreadCountDeltaFactory"/> class.
        /// </summary>
        /// <param name="privateChatStates">The states of the private chats.</param>
        public ConversationUnreadCountDeltaFactory(IPrivateChatStateModelCollection privateChatStates)
        {
            AssertionHelper.NotNull(privateChatStates, nameof(privateChatStates));

            this.privateChatStates = privateChatStates;
        }

        /// <inheritdoc />
        public IUnreadCountDelta CreateUnreadCountDelta(string chatId, IUnreadCountModel unreadCountModel)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));
            AssertionHelper.NotNull(unreadCountModel, nameof(unreadCountModel));

            return new UnreadCountDelta(
                unreadCountModel,
                flushMechanism => !flushMechanism.HasFlag(FlushMechanism.Persistent)
                    || !this.privateChatStates.HasModel(chatId)
                    || this.privateChatStates.GetModel(chatId).PersistentFlushHasEverOccurred);
        }
    }
}
