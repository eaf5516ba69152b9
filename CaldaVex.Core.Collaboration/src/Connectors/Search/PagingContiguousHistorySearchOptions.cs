/*
 * Contiguous search options that add a paging direction to the anchoring chat and message. The
 * base classes check the limit, chat and message, while the direction is stored unchecked.
 */
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public sealed class PagingContiguousHistorySearchOptions : ContiguousHistorySearchOptions {

		public PagingContiguousHistorySearchOptions(int limit, string chatId, IMessageId messageId, HistorySearchPagingDirection direction) : base(limit, chatId, messageId) {
			Direction = direction;
		}

		public HistorySearchPagingDirection Direction { get; }

		public override string ToString() {
			return string.Format("[Paging Contiguous History Search Options: Limit='{0}', Direction='{1}', Chat ID='{2}', Message ID='{3}']", Limit, Direction, ChatId, MessageId);
		}

	}

}
