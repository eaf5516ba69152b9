/*
 * Hands out a new no-op multiparty archiver for each conversation, but still rejects a null or
 * empty conversation ID first.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using Common.Runtime;

    internal sealed class DisabledMultipartyConversationArchiverFactory : IMultipartyConversationArchiverFactory
    {
        #region interface implementations

        public IMultipartyConversationArchiver CreateMultipartyConversationArchiver(string conversationId)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

            return new DisabledMultipartyConversationArchiver();
        }

        #endregion
    }
}
