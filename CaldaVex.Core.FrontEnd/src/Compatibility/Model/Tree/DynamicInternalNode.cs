/*
 * Holds a dock container whose children may be of any node type. Children is set only by the
 * four-argument constructor, and the parameterless one leaves it null.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public class DynamicInternalNode : BaseInternalNode
{
    public DynamicInternalNode()
    {
    }

    public DynamicInternalNode(string name, string id, bool expanded, ICollection<Node> children) : base(name, id,
        expanded)
    {
        Children = children;
    }

    public ICollection<Node> Children { get; }
}
