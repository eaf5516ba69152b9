/*
 * Creates an async operation that updates a session's push token through a pool manager and yields
 * the resulting token.
 */
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    public interface IUserServicesSessionsManagerAsyncOperationFactory
    {
        IAsyncOperation<IDevicePushToken> CreateUpdateSessionPushTokenAsyncOperation(IUserServicesSession session, IPoolManager poolManager);
    }
}
