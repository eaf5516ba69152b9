/*
 * Carries history search results as result sets, together with a search ID and Count, the total of
 * the sets' Count values.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

    public class HistorySearchEvent : ChatEvent
    {
        public HistorySearchEvent()
        {
            this.Results = new Collection<HistorySearchResultSet>();
        }

        public HistorySearchEvent(string searchId, IEnumerable<HistorySearchResultSet> results)
        {
            this.SearchId = searchId;
            // Results are sorted by ChatId into a new list, while Count sums the unsorted input;
            // sets with Counts 3 and 4 give 7. results is enumerated twice, so a null argument
            // throws ArgumentNullException and a deferred query runs twice.
            this.Results = results.OrderBy(r => r.ChatId).ToList();
            this.Count = results.Select(r => r.Count).Sum();
        }

        public int Count
        {
            get;
            set;
        }

        public IEnumerable<HistorySearchResultSet> Results
        {
            get;
        }

        public string SearchId
        {
            get;
            set;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
