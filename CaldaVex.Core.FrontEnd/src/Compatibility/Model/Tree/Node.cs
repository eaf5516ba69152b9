/*
 * Serves as the root of the dock tree types and carries a name and an id.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public abstract class Node
{
    protected Node()
    {
    }

    protected Node(string name, string id)
    {
        Name = name;
        Id = id;
    }

    public string Name { get; set; }

    public string Id { get; set; }
}
