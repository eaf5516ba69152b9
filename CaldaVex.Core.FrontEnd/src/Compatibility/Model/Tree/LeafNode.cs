/*
 * Adds the last read and last received message ids and times, and a LastUsed string, to dock
 * leaves.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public abstract class LeafNode : Node
{
    protected LeafNode()
    {
    }

    protected LeafNode(string name, string id) : base(name, id)
    {
    }

    public string LastReadMessageId { get; set; }

    public long LastReadMessageTime { get; set; }

    public string LastReceivedMessageId { get; set; }

    public long LastReceivedMessageTime { get; set; }

    public string LastUsed { get; set; }
}
