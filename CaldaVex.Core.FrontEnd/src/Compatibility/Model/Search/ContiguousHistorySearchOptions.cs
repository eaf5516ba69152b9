/*
 * Adds the chat to search and an anchor message id, held as a long, to the history search options.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public abstract class ContiguousHistorySearchOptions : HistorySearchOptions
{
    public string ChatName { get; set; }

    public string ChatId { get; set; }

    public ChatType ChatType { get; set; }

    public long MessageId { get; set; }
}
