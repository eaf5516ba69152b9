using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// A <see cref="IPushConnection"/> that is bound to a 
    /// synchronization context via an <see cref="ISynchronizationContextPerimeter"/>
    /// of pre-determined kind (as specified at construction time).
    /// </summary>
    internal sealed class SynchronizationContextBoundedPushConnection : IPushConnection
    {
        private readonly IPushConnection pushConnection;
        private readonly ISynchronizationContextPerimeter synchronizationContextPerimeter;

        /// <summary>
        /// Creates a new synchronization context bounded push connection.
        /// </summary>
        /// <param name="pushConnection">the push connection to which to bind</param>
        /// <param name="synchronizationContextPerimeter">the synchronization context perimeter with which to associate the connection</param>
        public SynchronizationContextBoundedPushConnection(IPushConnection pushConnection, ISynchronizationContextPerimeter synchronizationContextPerimeter)
        {
            AssertionHelper.NotNull(pushConnection, nameof(pushConnection));
            AssertionHelper.NotNull(synchronizationContextPerimeter, nameof(synchronizationContextPerimeter));

            this.pushConnection = pushConnection;
            this.synchronizationContextPerimeter = synchronizationContextPerimeter;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Unlike the persistent connection wrapper, this class subscribes to no events, so
            // there is nothing to detach after disposal.
            this.synchronizationContextPerimeter.RunOutbound((object _) =>
            {
                this.pushConnection.Dispose();
            }, null);
        }

        /// <inheritdoc/>
        public Task SendAsync(IPushResponse response, IPushNotificationOptions options)
        {
            // Both arguments are captured by the lambda, so the state argument is null.
            return this.synchronizationContextPerimeter.RunOutbound((object _) =>
            {
                return this.pushConnection.SendAsync(response, options);
            }, null);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"[Synchronization Context Bounded Perimeter Push Connection: Perimeter='{this.synchronizationContextPerimeter}', Push Connection='{this.pushConnection}']";
        }
    }
}
