/*
 * Adds text search settings to the history search options: the search string, the match flags, the
 * sender names and a date criterion.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public abstract class CriteriaHistorySearchOptions : HistorySearchOptions
{
    public HistorySearchDateCriteria DateCriteria { get; set; }

    public bool MatchAll { get; set; }

    public bool MatchCase { get; set; }

    public bool MatchExact { get; set; }

    public string SearchString { get; set; }

    public ICollection<string> SenderNames { get; set; }
}
