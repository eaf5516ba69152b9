/*
 * Marks a dock leaf that stands for a group chat.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public class GroupNode : LeafNode
{
    public GroupNode()
    {
    }

    public GroupNode(string name, string id) : base(name, id)
    {
    }
}
