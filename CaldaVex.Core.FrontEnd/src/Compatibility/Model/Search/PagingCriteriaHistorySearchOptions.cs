/*
 * Pages a criteria search within one chat in a given direction, starting from a message id held as
 * an int.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public class PagingCriteriaHistorySearchOptions : CriteriaHistorySearchOptions
{
    public string ChatName { get; set; }

    public string ChatId { get; set; }

    public ChatType ChatType { get; set; }

    public HistorySearchPagingDirection Direction { get; set; }

    public int MessageId { get; set; }
}
