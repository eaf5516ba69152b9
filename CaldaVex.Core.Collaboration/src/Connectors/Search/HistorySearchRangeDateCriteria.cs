/*
 * Date criteria bounded by a start and an end DateTime. The constructor checks their order before
 * storing them.
 */
using System;

namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public sealed class HistorySearchRangeDateCriteria : HistorySearchDateCriteria {

		public HistorySearchRangeDateCriteria(DateTime startDate, DateTime endDate) {
		
			// Equal dates fail too, so a zero-length range throws ArgumentException naming
			// endDate.
			if(endDate <= startDate) {
				throw new ArgumentException("The end date must be after the given start date.", "endDate");
			}

			StartDate = startDate;
			EndDate = endDate;
		
		}

		public DateTime EndDate { get; }

		public DateTime StartDate { get; }

		public override string ToString() {
			return string.Format("[Range Date Search Criteria: Start Date='{0}', End Date='{1}']", StartDate, EndDate);
		}

	}

}
