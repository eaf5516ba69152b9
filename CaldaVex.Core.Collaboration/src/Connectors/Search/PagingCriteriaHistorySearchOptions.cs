/*
 * Criteria search options for a following page. On top of the term, sender and date fields checked
 * by the base, it fixes the chat, the anchor message and the paging direction.
 */
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public sealed class PagingCriteriaHistorySearchOptions : CriteriaHistorySearchOptions {

		public PagingCriteriaHistorySearchOptions(int limit, HistorySearchDateCriteria dateCriteria, bool matchAll, bool matchCase, bool matchExact, string searchTerm, IEnumerable<string> senderIds, IMessageId messageId, HistorySearchPagingDirection direction, string chatId) : base(limit, dateCriteria, matchAll, matchCase, matchExact, searchTerm, senderIds) {

			// Message and chat must be non-null, while the direction is stored as given. Note that
			// the chat identifier comes last in the parameter list, after the direction.
			AssertionHelper.NotNull(messageId, "messageId");
			AssertionHelper.NotNull(chatId, "chatId");

			MessageId = messageId;
			Direction = direction;
			ChatId = chatId;		
		}

		public string ChatId { get; }

		public HistorySearchPagingDirection Direction { get; }

		public IMessageId MessageId { get; }

		public override string ToString() {
			// Only the senders are joined here; the chat and message appear through their own
			// ToString.
			return string.Format("[Paging Criteria History Search Options: Limit='{0}', Date Criteria='{1}', Match All='{2}', Match Case='{3}', Match Exact='{4}', Search String='{5}', Sender Names='{6}', Chat ID='{7}', Direction='{8}', Message ID='{9}']", Limit, DateCriteria, MatchAll, MatchCase, MatchExact, SearchTerm, string.Join(", ", SenderIds), ChatId, Direction, MessageId);
		}		

	}

}
