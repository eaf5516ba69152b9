/*
 * Base for term-based history searches. It holds a date criteria, a search term, sender
 * identifiers and three matching flags alongside the limit, all fixed once constructed.
 */
using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Connectors.Search {
	public abstract class CriteriaHistorySearchOptions : HistorySearchOptions {

		/// <summary>
		/// The three flags are stored as given. Only the date criteria, the term and the sender
		/// list are checked for null.
		/// </summary>
		protected CriteriaHistorySearchOptions(int limit, HistorySearchDateCriteria dateCriteria, bool matchAll, bool matchCase, bool matchExact, string searchTerm, IEnumerable<string> senderIds) : base(limit) {
			AssertionHelper.NotNull(dateCriteria, "dateCriteria");
			AssertionHelper.NotNull(searchTerm, "searchTerm");
			AssertionHelper.NotNull(senderIds, "senderIds");

			DateCriteria = dateCriteria;
			MatchAll = matchAll;
			MatchCase = matchCase;
			MatchExact = matchExact;
			SearchTerm = searchTerm;
			SenderIds = senderIds;
		}

		public HistorySearchDateCriteria DateCriteria { get; }

		public bool MatchAll { get; }

		public bool MatchCase { get; }

		public bool MatchExact { get; }

		public string SearchTerm { get; }

		/// <summary>
		/// The sequence is kept by reference, so later changes the caller makes to it show through.
		/// </summary>
		public IEnumerable<string> SenderIds { get; }

	}

}
