using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// A <see cref="IPushConnectionFactory"/> that instantiates 
    /// one or more <see cref="IPushConnection"/> that is bound 
    /// to a synchronization context via an <see cref="ISynchronizationContextPerimeter"/>
    /// of pre-determined kind (as specified at construction time).
    /// </summary>
    internal sealed class SynchronizationContextBoundedPushConnectionFactory : IPushConnectionFactory
    {
        private readonly IPushConnectionFactory pushConnectionFactory;
        private readonly ISynchronizationContextPerimeter synchronizationContextPerimeter;

        /// <summary>
        /// Creates a new synchronization context bounded push connection factory.
        /// </summary>
        /// <param name="pushConnectionFactory">the connection factory to which to bind</param>
        /// <param name="synchronizationContextPerimeter">the synchronization context perimeter with which to associate all connections created using this factory</param>
        public SynchronizationContextBoundedPushConnectionFactory(IPushConnectionFactory pushConnectionFactory, ISynchronizationContextPerimeter synchronizationContextPerimeter)
        {
            AssertionHelper.NotNull(pushConnectionFactory, nameof(pushConnectionFactory));
            AssertionHelper.NotNull(synchronizationContextPerimeter, nameof(synchronizationContextPerimeter));

            this.pushConnectionFactory = pushConnectionFactory;
            this.synchronizationContextPerimeter = synchronizationContextPerimeter;
        }

        /// <inheritdoc/>
        public IPushConnection CreatePushConnection(IDevicePushToken devicePushToken)
        {
            // Checked here so a null token fails before the inner factory is called.
            AssertionHelper.NotNull(devicePushToken, nameof(devicePushToken));

            var pushConnection = this.pushConnectionFactory.CreatePushConnection(devicePushToken);

            // Connections from the inner factory get the same wrapping as connections passed in
            // directly.
            return CreatePushConnection(pushConnection);
        }

        /// <inheritdoc/>
        public IPushConnection CreatePushConnection(IPushConnection pushConnection)
        {
            // Every connection wrapped by this factory shares the one perimeter given at
            // construction.
            AssertionHelper.NotNull(pushConnection, nameof(pushConnection));

            // Each call creates a new wrapper; wrapping an already wrapped connection nests a
            // second wrapper.
            return new SynchronizationContextBoundedPushConnection(pushConnection, this.synchronizationContextPerimeter);
        }
    }
}
