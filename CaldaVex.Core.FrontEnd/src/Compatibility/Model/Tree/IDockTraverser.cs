/*
 * Reduces a sequence of dock nodes to a single DockAggregate.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree
{
    public interface IDockTraverser
    {
        DockAggregate TraverseDock(IEnumerable<Node> dock);
    }
}
