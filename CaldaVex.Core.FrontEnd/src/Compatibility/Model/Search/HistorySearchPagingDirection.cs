/*
 * Direction for paging history search results; Next is the zero default.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search
{
    public enum HistorySearchPagingDirection
    {
        Next,
        Previous
    }
}
