/*
 * Manages user services sessions: creates one asynchronously from an identity, logon data, device,
 * push token and connections, yielding a string; reactivates one by id on a persistent connection;
 * finds and checks sessions; and is disposable.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    public interface IUserServicesSessionsManager : IDisposable
    {
        Task<string> CreateSessionAsync(ClaimsIdentity claimsIdentity, LogOnRequestData logOnRequestData, IDeviceIdentifier deviceIdentifier, IPushTokenPolicy pushTokenPolicy, IDevicePushToken devicePushToken, IPersistentConnection persistentConnection, IPushConnectionFactory pushConnectionFactory);
        /// <summary>
        /// Returns a bool; its connection argument comes last, while the session's own Reactivate
        /// takes the connection first.
        /// </summary>
        bool ReactivateSession(string sessionId, bool revertDelta, SubscriptionUpdate subscriptionUpdate, long synchronizationId, IPersistentConnection persistentConnection);

        IUserServicesSession GetSession(string sessionId);
        IUserServicesSession GetSessionByFileDownloadSessionId(string fileDownloadSessionId);

        bool HasSession(string sessionId);
        bool HasSession(IDeviceIdentifier deviceIdentifier);
        bool HasSession(IDevicePushToken devicePushToken);
    }
}
