/*
 * Pages a contiguous history search in a given direction away from its anchor message.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public class PagingContiguousHistorySearchOptions : ContiguousHistorySearchOptions
{
    public HistorySearchPagingDirection Direction { get; set; }
}
