/*
 * Transition strategy whose Transition does nothing when it is called.
 */
using CaldaVex.Core.FrontEnd.UserServices.Session;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    internal sealed class InactivePolicyTransitionStrategy : IPolicyTransitionStrategy
    {
        public void Transition()
        {
        }
    }
}
