/*
 * Starts a criteria search, choosing the chats to search by name or by id, grouped by chat type.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public class InitialCriteriaHistorySearchOptions : CriteriaHistorySearchOptions
{
    public Dictionary<ChatType, List<string>> ChatNamesByType { get; set; }

    public Dictionary<ChatType, List<string>> ChatIdsByType { get; set; }
}
