using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Calls
{
    /// <summary>
    /// Factory for <see cref="ICallDelta" /> instances.
    /// </summary>
    internal sealed class CallDeltaFactory : ICallDeltaFactory
    {
        /// <summary>Initializes a new instance of the <see cref="CallDeltaFactory"/> class.</summary>
        public CallDeltaFactory()
        {
        }

        /// <inheritdoc />
        public ICallDelta CreateCallDelta(ICallModel model)
        {
            // Assertions
            AssertionHelper.NotNull(model, "model");

            // Each call creates a new delta that subscribes to the model; the caller must dispose
            // it to detach those handlers.
            return new CallDelta(model);
        }
    }
}
