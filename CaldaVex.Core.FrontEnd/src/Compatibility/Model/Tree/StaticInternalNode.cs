/*
 * Holds a dock container whose children are leaves only. Children can be set and is typed as a
 * plain sequence, so each reader enumerates it again.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public class StaticInternalNode : BaseInternalNode
{
    public StaticInternalNode()
    {
    }

    public StaticInternalNode(string name, string id, bool expanded, IEnumerable<LeafNode> children) : base(name, id,
        expanded)
    {
        Children = children;
    }

    public IEnumerable<LeafNode> Children { get; set; }
}
