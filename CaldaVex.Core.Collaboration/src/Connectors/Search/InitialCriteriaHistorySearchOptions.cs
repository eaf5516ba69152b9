/*
 * Criteria search options for a first search, which add the chat identifiers to search in. The
 * base checks the shared fields, and this constructor rejects a null chat list.
 */
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public sealed class InitialCriteriaHistorySearchOptions : CriteriaHistorySearchOptions {

		public InitialCriteriaHistorySearchOptions(int limit, HistorySearchDateCriteria dateCriteria, bool matchAll, bool matchCase, bool matchExact, string searchTerm, IEnumerable<string> senderIds, IEnumerable<string> chatIds) : base(limit, dateCriteria, matchAll, matchCase, matchExact, searchTerm, senderIds) {
			AssertionHelper.NotNull(chatIds, "chatIds");
			ChatIds = chatIds;
		}

		public IEnumerable<string> ChatIds { get; }

		public override string ToString() {
			// Both sequences are enumerated on each call and joined with ", ", so chats a and b
			// show as 'a, b'.
			return string.Format("[Initial Criteria History Search Options: Limit='{0}', Date Criteria='{1}', Match All='{2}', Match Case='{3}', Match Exact='{4}', Search Term='{5}', Sender Names='{6}', Chat Ids='{7}']", Limit, DateCriteria, MatchAll, MatchCase, MatchExact, SearchTerm, string.Join(", ", SenderIds), string.Join(", ", ChatIds));
		}

	}

}
