using System;

using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     The <see cref="UpdateSessionPushTokenOnPoolAsyncOperation"/> class provides an implementation of an
    ///     asynchronous task to update the push token of a session via the pool infrastructure.
    /// </summary>
    internal sealed class UpdateSessionPushTokenOnPoolAsyncOperation: AbstractAsyncOperation<IDevicePushToken>
    {
        /// <summary>
        ///     An object used to manage the pool of resources from which this resource was taken.
        /// </summary>
        private readonly IPoolManager poolManager;

        /// <summary>
        ///     The session to update.
        /// </summary>
        private readonly IUserServicesSession session;

        /// <summary>
        ///     Initializes an instance of the <see cref="UpdateSessionPushTokenOnPoolAsyncOperation"/> class.
        /// </summary>
        /// <param name="session">The session to update on the pool infrastructure.</param>
        /// <param name="poolManager">An object used to manage the pool of resources.</param>
        public UpdateSessionPushTokenOnPoolAsyncOperation(IUserServicesSession session, IPoolManager poolManager)
        {
            AssertionHelper.NotNull(session, "session");
            AssertionHelper.NotNull(poolManager, "poolManager");

            this.session = session;
            this.poolManager = poolManager;
        }

        /// <summary>
        ///     Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        ///     A string that represents the current object.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            return string.Format(
                "[Update Session Push Token On Pool Async Operation: Session='{0}', Pool Manager='{1}]",
                session,
                poolManager);
        }

        /// <summary>
        ///     Executes the asynchronous task of updating the push token for a session on the pool infrastructure.
        /// </summary>
        protected override async void DoProcess()
        {
            try
            {
                // Keep a reference to the current pushToken just in case MORE updates are queued before processing
                // occurs, we don't want to update the pool by the state several changes later; just the latest
                // change will do instead.
                IDevicePushToken pushToken = session.DevicePushToken;

                // The token is read once when processing starts, not when the operation was
                // queued, so the latest value is used.
                Logger.Verbose(
                    "Beginning processing queued operation to update device push token for session '{0}' to '{1}' "
                    + "on the pool infrastructure.",
                    session,
                    pushToken?.ToString() ?? "<none>");

                // This call reads session.DevicePushToken again instead of the captured pushToken.
                // If the token changes between the two reads, the pool update and the result below
                // can differ.
                await poolManager.UpdatePushTokenForSessionAsync(session.SessionId, session.DevicePushToken);

                // A null token completes with a null result and skips marking duplicates, since
                // there is no token to match other sessions by.
                if (pushToken == null)
                {
                    CompleteWithResult(null);
                    return;
                }

                Logger.Verbose(
                    "Handling successful update of push token for session '{0}' on the pool infrastructure by "
                    + "marking non-preferred session as duplicate with push token '{1}' and device ID '{2}'.",
                    session,
                    pushToken,
                    session.DeviceIdentifier);

                await poolManager.MarkNonPreferredSessionsAsDuplicateAsync(session.DeviceIdentifier, pushToken);

                CompleteWithResult(pushToken);
            }
            catch (SessionRegistrationException ex)
            {
                // Only these two exception types complete the operation. Any other exception
                // escapes this async void method, and the operation never completes.
                CompleteWithException(ex);
            }
            catch (InvalidOperationException ex)
            {
                CompleteWithException(ex);
            }
        }
    }
}
