/*
 * Root of all search options. It stores a limit only after checking it against the range 1 to
 * int.MaxValue.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public abstract class HistorySearchOptions {
	
		protected HistorySearchOptions(int limit) {
			AssertionHelper.InRange(1, int.MaxValue, limit, "limit");
			Limit = limit;
		}

		public int Limit { get; }

	}

}
