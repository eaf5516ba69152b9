/*
 * Restricts a history search to one date, given as a long value.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public class HistorySearchOnDateCriteria : HistorySearchDateCriteria
{
    public long Date { get; set; }
}
