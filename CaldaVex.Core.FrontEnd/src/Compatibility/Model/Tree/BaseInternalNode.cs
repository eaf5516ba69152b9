/*
 * Gives dock container nodes an Expanded flag, which is true by default and otherwise taken from
 * the constructor's state argument.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public abstract class BaseInternalNode : Node
{
    protected BaseInternalNode()
    {
        Expanded = true;
    }

    protected BaseInternalNode(string name, string id, bool state) : base(name, id)
    {
        Expanded = state;
    }

    public bool Expanded { get; set; }
}
