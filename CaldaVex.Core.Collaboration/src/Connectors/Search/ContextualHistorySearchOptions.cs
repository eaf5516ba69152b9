/*
 * Options that name a chat and a message to search around. The limit and the null checks are
 * enforced by the base classes.
 */
namespace CaldaVex.Core.Collaboration.Connectors.Search {
    public sealed class ContextualHistorySearchOptions : ContiguousHistorySearchOptions {
        public ContextualHistorySearchOptions(int limit, string chatId, CaldaVex.Core.Collaboration.Model.Messages.IMessageId messageId) : base(limit, chatId, messageId) {
        }
        public override string ToString() {
            return string.Format("[Contextual History Search Options: Limit='{0}', Chat ID='{1}', Message ID='{2}']", Limit, ChatId, MessageId);
        }
    }
}
