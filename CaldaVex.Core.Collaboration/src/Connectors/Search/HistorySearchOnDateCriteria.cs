/*
 * Date criteria for a single DateTime. The value is stored as given, with its time part and Kind,
 * and is not checked.
 */
using System;

namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public sealed class HistorySearchOnDateCriteria : HistorySearchDateCriteria {

		public HistorySearchOnDateCriteria(DateTime date) {
			Date = date;
		}

		public DateTime Date { get; }

		public override string ToString() {
			return string.Format("[On Date Search Criteria: Date='{0}']", Date);
		}       

	}

}
