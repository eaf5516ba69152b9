/*
 * Abstract root for the date criteria; its protected constructor limits creation to subclasses.
 */
namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public abstract class HistorySearchDateCriteria {

		protected HistorySearchDateCriteria() {}

	}

}
