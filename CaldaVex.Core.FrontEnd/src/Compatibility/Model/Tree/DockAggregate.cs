/*
 * Collects what a dock traversal finds: contact and group names by id, and the last read message
 * time and id by chat id. The constructor keeps the four dictionaries as given, including whatever
 * key comparison they were built with.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public sealed class DockAggregate
{
    public DockAggregate(IDictionary<string, string> contactNamesById, IDictionary<string, string> groupNamesById,
        IDictionary<string, long> lastReadTimesByChatId, IDictionary<string, string> lastReadIdsByChatIds)
    {
        LastReadIdsByChatId = lastReadIdsByChatIds;
        LastReadTimesByChatId = lastReadTimesByChatId;
        GroupNamesById = groupNamesById;
        ContactNamesById = contactNamesById;
    }

    public IDictionary<string, string> ContactNamesById { get; }

    public IDictionary<string, string> GroupNamesById { get; }

    public IDictionary<string, long> LastReadTimesByChatId { get; }

    public IDictionary<string, string> LastReadIdsByChatId { get; }
}
