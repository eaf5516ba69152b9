/*
 * Marks a dock leaf for a contact, with a DisplayName kept separate from Name.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public class UserNode : LeafNode
{
    public UserNode()
    {
    }

    public UserNode(string name, string id) : base(name, id)
    {
    }

    public string DisplayName { get; set; }
}
