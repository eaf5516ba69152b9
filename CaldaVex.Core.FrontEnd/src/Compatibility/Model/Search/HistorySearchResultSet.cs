/*
 * Packages one chat's found messages with their count and the ids at both ends.
 */
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public class HistorySearchResultSet
{
    /// <summary>
    /// The first message's id becomes MinMessageId and the last one's becomes MaxMessageId, so the
    /// collection's order decides both; an empty collection leaves them null. Count is a snapshot
    /// taken here.
    /// </summary>
    public HistorySearchResultSet(string chatId, ICollection<ChatMessage> messages)
    {
        if (messages.Count > 0)
        {
            MaxMessageId = messages.Last().MessageId;
            MinMessageId = messages.First().MessageId;
        }

        ChatId = chatId;
        Messages = messages;
        Count = messages.Count;
    }

    public string ChatId { get; set; }

    public int Count { get; set; }

    public string MaxMessageId { get; set; }

    public ICollection<ChatMessage> Messages { get; }

    public string MinMessageId { get; set; }
}
