/*
 * Disposable manager of a session pool. Once initialized, it reports whether it is active and
 * counts active sessions. It registers sessions and marks them duplicate or terminated, and it
 * updates push tokens. It raises events when the active state changes and when a local duplicate
 * session is detected.
 */
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices
{
    public interface IPoolManager : IDisposable
    {
        event EventHandler<ActiveStateChangedEventArgs> ActiveStateChanged;
        event EventHandler<LocalDuplicateSessionDetectedEventArgs> LocalDuplicateSessionDetected;

        bool IsActive { get; }

        void Initialize();

        Task<int> GetActiveSessionsCountAsync();

        Task RegisterSessionAsync(string sessionId, IDeviceIdentifier deviceId, IDevicePushToken devicePushToken,
            DateTimeOffset localSessionInitiatedTime);

        /// <summary>
        /// This method selects sessions by device and push token, whereas the terminate and
        /// push-token methods take a session id.
        /// </summary>
        Task MarkNonPreferredSessionsAsDuplicateAsync(IDeviceIdentifier deviceId, IDevicePushToken devicePushToken);
        Task MarkSessionAsTerminatedAsync(string sessionId);
        Task UpdatePushTokenForSessionAsync(string sessionId, IDevicePushToken devicePushToken);
    }
}
