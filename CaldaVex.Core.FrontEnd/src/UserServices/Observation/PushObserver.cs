using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Observes a session while it has no persistent connection, so that its updates are sent as
    /// push responses built by <see cref="PushResponseGenerator"/> and sent by
    /// <see cref="PushResponseManager"/>.
    /// </summary>
    internal sealed class PushObserver : IPushObserver
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PushObserver"/> class.
        /// </summary>
        /// <param name="pushResponseGenerator">The generator of the push responses.</param>
        /// <param name="pushResponseManager">The manager that sends the push responses.</param>
        public PushObserver(IPushResponseGenerator pushResponseGenerator, IPushResponseManager pushResponseManager)
        {
            AssertionHelper.NotNull(pushResponseGenerator, nameof(pushResponseGenerator));
            AssertionHelper.NotNull(pushResponseManager, nameof(pushResponseManager));

            PushResponseGenerator = pushResponseGenerator;
            PushResponseManager = pushResponseManager;
        }

        /// <summary>
        /// Gets the generator of the push responses.
        /// </summary>
        public IPushResponseGenerator PushResponseGenerator { get; }

        /// <summary>
        /// Gets the manager that sends the push responses.
        /// </summary>
        public IPushResponseManager PushResponseManager { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return "[Push Observer]";
        }
    }
}
