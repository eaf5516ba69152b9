/*
 * Serves as the base for all history search options and carries the result limit.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public abstract class HistorySearchOptions
{
    public int Limit { get; set; }
}
