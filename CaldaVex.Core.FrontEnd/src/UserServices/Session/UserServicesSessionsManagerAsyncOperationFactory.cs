using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     The <see cref="UserServicesSessionsManagerAsyncOperationFactory"/> implements the
    ///     <see cref="IUserServicesSessionsManagerAsyncOperationFactory"/> interface producing asynchronous operations
    ///     as compliant with the Tasks Asynchronous Pattern.
    /// </summary>
    public sealed class UserServicesSessionsManagerAsyncOperationFactory
        : IUserServicesSessionsManagerAsyncOperationFactory
    {
        /// <summary>
        ///     Creates an asynchronous operation to register a user services session with the pool infrastructure.
        /// </summary>
        /// <param name="session">The session to update on the pool infrastructure.</param>
        /// <param name="poolManager">An object used to manage the pool of resources.</param>
        /// <returns>The asynchronous operation that represents the registration operation.</returns>
        public IAsyncOperation<IDevicePushToken> CreateUpdateSessionPushTokenAsyncOperation(
            IUserServicesSession session,
            IPoolManager poolManager)
        {
            // Both arguments are checked here as well as in the operation's constructor, so a null
            // fails at the factory call rather than inside the created operation.
            AssertionHelper.NotNull(session, "session");
            AssertionHelper.NotNull(poolManager, "poolManager");
            // A new operation is created on each call and nothing is shared between calls. The
            // operation reads the session's push token only when it runs, not when it is created.
            return new UpdateSessionPushTokenOnPoolAsyncOperation(session, poolManager);
        }
    }
}
