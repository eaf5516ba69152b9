/*
 * Flattens a dock tree into a DockAggregate without recursion, using a stack of node arrays. User
 * and group leaves fill the name maps and the shared last-read maps, while internal nodes push
 * their children to be handled in a later pass; filter nodes add nothing. All four dictionaries
 * compare their keys ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public sealed class DockTraverser : IDockTraverser
{
    public DockAggregate TraverseDock(IEnumerable<Node> dock)
    {
        var contactNamesById = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var groupNamesById = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var lastReadTimesByChatId = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        var lastReadIdsByChatId = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // An id that is seen twice keeps the value written last. For example, with a dock made of
        // a folder holding user "a" followed by group "A", the group is written first; the
        // folder's children are popped afterwards, and user "a" then overwrites the last-read
        // entries under "A".
        var stack = new Stack<Node[]>();
        stack.Push(dock.ToArray());

        while (stack.Count > 0)
        {
            var nodes = stack.Pop();
            foreach (var node in nodes)
            {
                if (node is UserNode userNode)
                {
                    contactNamesById[userNode.Id] = userNode.DisplayName;
                    lastReadIdsByChatId[userNode.Id] = userNode.LastReadMessageId;
                    lastReadTimesByChatId[userNode.Id] = userNode.LastReadMessageTime;
                }

                if (node is GroupNode groupNode)
                {
                    groupNamesById[groupNode.Id] = groupNode.Name;
                    lastReadIdsByChatId[groupNode.Id] = groupNode.LastReadMessageId;
                    lastReadTimesByChatId[groupNode.Id] = groupNode.LastReadMessageTime;
                }

                // Children are copied to an array when they are pushed, and static children are
                // cast to Node so that they fit the same stack.
                if (node is DynamicInternalNode dynamicInternalNode)
                    stack.Push(dynamicInternalNode.Children.ToArray());

                if (node is StaticInternalNode staticInternalNode)
                    stack.Push(staticInternalNode.Children.Cast<Node>().ToArray());
            }
        }

        return new DockAggregate(contactNamesById, groupNamesById, lastReadTimesByChatId, lastReadIdsByChatId);
    }
}
