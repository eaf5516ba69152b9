/*
 * Builds the ICallDelta that flushes and reverts updates for one call model.
 */
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Calls
{
    internal interface ICallDeltaFactory
    {
        ICallDelta CreateCallDelta(ICallModel model);
    }
}
