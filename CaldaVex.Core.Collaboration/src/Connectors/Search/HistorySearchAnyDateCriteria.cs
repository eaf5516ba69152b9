/*
 * A date criteria holding no data; only its type and text distinguish it.
 */
namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public sealed class HistorySearchAnyDateCriteria : HistorySearchDateCriteria {

		public override string ToString() {
			return "[Any Date Search Criteria]";
		}       

	}

}
