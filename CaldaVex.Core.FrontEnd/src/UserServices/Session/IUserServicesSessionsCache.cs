/*
 * Caches user services sessions: lookups by session id or file download session id, presence
 * checks by id, device or push token, adds, push token updates, counting and clearing; the cache
 * is disposable.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Session;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    public interface IUserServicesSessionsCache : ISessionsCache<IUserServicesSession>, IDisposable
    {
        AddOrUpdateSessionResult TryAddOrUpdateSession(IUserServicesSession session);
        /// <summary>
        /// Given both the new and the old push token; the outcome comes back as an
        /// AddOrUpdateSessionResult.
        /// </summary>
        AddOrUpdateSessionResult TryUpdateSessionsByPushToken(IUserServicesSession session, IDevicePushToken newPushToken, IDevicePushToken oldPushToken);
        int GetSessionCount();

        IUserServicesSession GetSession(string sessionId);
        IUserServicesSession GetSessionByFileDownloadSessionId(string fileDownloadSessionId);

        bool HasSession(string sessionId);
        bool HasSession(IDeviceIdentifier deviceIdentifier);
        bool HasSession(IDevicePushToken devicePushToken);
        IEnumerable<IUserServicesSession> Clear();
    }
}
