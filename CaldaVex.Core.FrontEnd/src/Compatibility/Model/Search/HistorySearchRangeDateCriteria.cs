/*
 * Restricts a history search to the range between StartDate and EndDate.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public class HistorySearchRangeDateCriteria : HistorySearchDateCriteria
{
    public long EndDate { get; set; }

    public long StartDate { get; set; }
}
