using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     The <see cref="UserServicesSessionsCache"/> implements the <see cref="IUserServicesSessionsCache"/>
    ///     providing a caching mechanism for unique user services sessions.
    /// </summary>
    public sealed class UserServicesSessionsCache: IUserServicesSessionsCache
    {
        /// <summary>
        ///     An object used to manage guarding thread access.
        /// </summary>
        private readonly ReaderWriterLockSlim sessionsLock
            = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        ///     A dictionary of unique session identifiers to corresponding session.
        /// </summary>
        private readonly IDictionary<string, IUserServicesSession> sessionsById
            = new Dictionary<string, IUserServicesSession>();

        /// <summary>
        ///     A dictionary of file download session identifiers to corresponding session.
        /// </summary>
        private readonly IDictionary<string, IUserServicesSession> sessionsByFileDownloadSessionId
            = new Dictionary<string, IUserServicesSession>();

        /// <summary>
        ///     A dictionary of device session identifiers to corresponding session.
        /// </summary>
        private readonly IDictionary<IDeviceIdentifier, IUserServicesSession> sessionsByDeviceIdentifier
            = new Dictionary<IDeviceIdentifier, IUserServicesSession>();

        /// <summary>
        ///     A dictionary of push token identifiers to corresponding session.
        /// </summary>
        private readonly IDictionary<IDevicePushToken, IUserServicesSession> sessionsByPushToken
            = new Dictionary<IDevicePushToken, IUserServicesSession>();

        /// <summary>
        ///     An object used to manage the current number of sessions as a monitorable integer.
        /// </summary>
        private readonly ICounter sessionsCounter;

        /// <summary>
        ///     An object used to manage and provide access to this highly volatile disposal flag.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Sessions Cache");

        /// <summary>
        ///     Initializes an instance of the <see cref="UserServicesSessionsCache"/> class.
        /// </summary>
        /// <param name="sessionsCounter">An object used to track the number of sessions active in the cache.</param>
        public UserServicesSessionsCache(ICounter sessionsCounter)
        {
            // The counter is changed outside the lock, so it can briefly differ from
            // sessionsById.Count. GetSessionCount reads the dictionary, not the counter.
            AssertionHelper.NotNull(sessionsCounter, "sessionsCounter");
            this.sessionsCounter = sessionsCounter;
        }

        /// <summary>
        ///     Disposes of this session cache instance, releasing the lock used to guard thread access.
        /// </summary>
        public void Dispose()
        {
            // TrySet succeeds only once, so repeated Dispose calls are ignored and the lock is
            // disposed a single time.
            if (!disposalFlag.TrySet()) return;
            sessionsLock.Dispose();
        }

        /// <summary>
        ///     Attempts to add the specified session to the sessions cache, replacing any older cached sessions with the
        ///     same device identifier or push token. If a newer session with the same device identifier or push token
        ///     exists in the cache, no action is taken.
        /// </summary>
        /// <param name="session">The session to potentially add to the cache.</param>
        /// <returns><see cref="AddOrUpdateSessionResult"/></returns>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public AddOrUpdateSessionResult TryAddOrUpdateSession(IUserServicesSession session)
        {
            AssertionHelper.NotNull(session, "session");

            IDeviceIdentifier deviceIdentifier = session.DeviceIdentifier;
            IDevicePushToken pushToken = session.DevicePushToken;
            // Every cached session must have a device identifier, because the device map is keyed
            // on it and RemoveSession removes by it. A missing push token is allowed and only
            // skips the token map.
            if (deviceIdentifier == null)
            {
                throw new ArgumentException("Cannot add or update session with no device identifier.", "session");
            }

            // The disposal check runs before the lock is entered, because entering a disposed
            // ReaderWriterLockSlim would throw a less descriptive ObjectDisposedException.
            disposalFlag.AssertNotDisposed("Cannot add or update session as this instance is disposed.");

            var removedSessions = new List<IUserServicesSession>();

            sessionsLock.EnterWriteLock();
            try
            {
                IUserServicesSession existingDeviceIdSession;
                sessionsByDeviceIdentifier.TryGetValue(deviceIdentifier, out existingDeviceIdSession);

                IUserServicesSession existingPushTokenSession = null;
                if (pushToken != null)
                {
                    sessionsByPushToken.TryGetValue(pushToken, out existingPushTokenSession);
                }

                // Try to resolve duplicate condition. Typically device ID duplicates need to be fixed up to not
                // conflict the corresponding use of device IDs with the pool infrastructure.
                //
                // However, there may be a case where an older session is still hanging around on an old device ID but
                // is in the process of cleaning up. Therefore we don't want to overwrite a newer session - typically
                // the newest session should represent the most up-to-date push token - and instead we have to wait
                // for the older session to clean up.
                bool hasNewerExistingDeviceIdSession = existingDeviceIdSession != null
                    && existingDeviceIdSession.CreatedAt > session.CreatedAt;
                // A tie in CreatedAt does not block the add: only a strictly newer existing
                // session wins. For example, existing at 10:00 and incoming at 10:00 means the
                // existing session is replaced.
                if (hasNewerExistingDeviceIdSession
                    || (existingPushTokenSession != null && existingPushTokenSession.CreatedAt > session.CreatedAt))
                {
                    Logger.Verbose(
                       "Ignoring request to add or update session '{0}' for device '{1}' and push token '{2}' as "
                       + "there is an existing {3} session '{4}' with a newer creation time of '{5}'.",
                        session.SessionId,
                        deviceIdentifier,
                        pushToken != null ? pushToken.ToString() : "<none>",
                        hasNewerExistingDeviceIdSession ? "device" : "push",
                        hasNewerExistingDeviceIdSession
                            ? existingDeviceIdSession.SessionId
                            : existingPushTokenSession.SessionId,
                        hasNewerExistingDeviceIdSession
                            ? existingDeviceIdSession.CreatedAt
                            : existingPushTokenSession.CreatedAt);
                    // Nothing is mutated and the counter is left alone on this path, so the caller
                    // still owns the incoming session.
                    return AddOrUpdateSessionResult.NotAddedOrUpdated;
                }

                // If there was a session for this device, make sure it's not cached in the internal maps as we will be
                // wiping it and it must be disposed of by whomever invoked this.The session could also be the same
                // session we have before that just had its push token changed, therefore also have to clear the cache
                // by push token.
                if (existingDeviceIdSession != null)
                {
                    Logger.Verbose(
                        "Removing existing device session '{0}' for device '{1}' as part of adding or updating "
                        + "session '{2}'.",
                        existingDeviceIdSession.SessionId,
                        deviceIdentifier,
                        session.SessionId);

                    removedSessions.Add(existingDeviceIdSession);
                    // RemoveSession re-enters the write lock. This works only because the lock was
                    // created with SupportsRecursion. It also decrements the counter, which the
                    // Increment below balances.
                    RemoveSession(existingDeviceIdSession);
                }

                // If there was a session for this push token and this push token was registered to an existing
                // session, remove the session from the cache too.
                if (!ReferenceEquals(existingDeviceIdSession, existingPushTokenSession)
                    && existingPushTokenSession != null)
                {
                    Logger.Verbose(
                        "Removing existing push session '{0}' for push token '{1}' as part of adding or updating "
                        + "session '{2}'.",
                        existingPushTokenSession.SessionId,
                        pushToken,
                        session.SessionId);

                    removedSessions.Add(existingPushTokenSession);
                    RemoveSession(existingPushTokenSession);
                }

                Logger.Verbose(
                    "Updating sessions cache mappings to session '{0}' with download session ID '{1}' for device "
                    + "'{2}' with push token '{3}' as part of adding or updating session.",
                    session.SessionId,
                    session.FileDownloadSessionId,
                    deviceIdentifier,
                    pushToken != null ? pushToken.ToString() : "<none>");

                // Assignment by indexer overwrites any other session that still maps to the same
                // SessionId or FileDownloadSessionId without adding it to removedSessions.
                sessionsById[session.SessionId] = session;
                sessionsByFileDownloadSessionId[session.FileDownloadSessionId] = session;
                sessionsByDeviceIdentifier[deviceIdentifier] = session;

                if (pushToken != null)
                {
                    sessionsByPushToken[pushToken] = session;
                }
            }
            finally
            {
                sessionsLock.ExitWriteLock();
            }

            // The counter is incremented even when the incoming session was already cached and was
            // just removed and re-added, because that removal decremented it first.
            sessionsCounter.Increment();
            return new AddOrUpdateSessionResult(true, removedSessions);
        }

        /// <summary>
        ///     Attempts to update the session by push token for the specified session. If the session was not added to
        ///     the push token cache prior to this being invoked, the push token cache will not be updated.
        /// </summary>
        /// <param name="session">The session to update the push token cache entry for.</param>
        /// <param name="newPushToken">The new push token for this session.</param>
        /// <param name="oldPushToken">The old push token for this session.</param>
        /// <returns><see cref="AddOrUpdateSessionResult"/></returns>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public AddOrUpdateSessionResult TryUpdateSessionsByPushToken(
            IUserServicesSession session,
            IDevicePushToken newPushToken,
            IDevicePushToken oldPushToken)
        {
            AssertionHelper.NotNull(session, "session");

            disposalFlag.AssertNotDisposed("Cannot update session by push token as this instance is disposed.");

            sessionsLock.EnterWriteLock();

            IUserServicesSession duplicateSession = null;
            try
            {
                // Only sessions already cached can gain token mappings, so this method never adds
                // a session of its own.
                if (!sessionsById.ContainsKey(session.SessionId))
                {
                    Logger.Verbose(
                        "Ignoring request to update push token for session '{0}' for device '{1}' from '{2}' to '{3}' "
                        + "as the session is not registered with the sessions cache.",
                        session.SessionId,
                        session.DeviceIdentifier,
                        oldPushToken != null ? oldPushToken.ToString() : "<none>",
                        newPushToken != null ? newPushToken.ToString() : "<none>");
                    return AddOrUpdateSessionResult.NotAddedOrUpdated;
                }

                if (oldPushToken == null)
                {
                    Logger.Verbose(
                        "Skipping removing existing push token mapping for session '{0}' for device '{1}' as part of "
                        + "updating of push token mapping to new push token '{2}' as there was no existing push "
                        + "token.",
                        session.SessionId,
                        session.DeviceIdentifier,
                        newPushToken);
                }
                else if (!sessionsByPushToken.ContainsKey(oldPushToken))
                {
                    Logger.Verbose(
                        "Skipping removing existing push token mapping for session '{0}' for device '{1}' for old "
                        + "push token '{2}' as part of updating of push token mapping to '{3}' as there was no "
                        + "existing push token mapping.",
                        session.SessionId,
                        session.DeviceIdentifier,
                        oldPushToken,
                        newPushToken != null ? newPushToken.ToString() : "<none>");
                }
                else
                {
                    // Make sure the old push token is really pointing at the session we are updating. It's simple
                    // enough to remove, so do it if matches. But otherwise, we want to be careful to not remove a
                    // session that a newer push token update event may have already processed.
                    IUserServicesSession currentSessionOnTokenBeingReplaced = sessionsByPushToken[oldPushToken];
                    // The old token is removed only when it still maps to this session. If a newer
                    // update already moved the token to another session, that mapping is kept.
                    if (currentSessionOnTokenBeingReplaced.SessionId.Equals(
                        session.SessionId,
                        StringComparison.Ordinal))
                    {
                        Logger.Verbose(
                            "Removing existing push token mapping for session '{0}' for device '{1}' for old push "
                            + "token '{2}' as part of updating of push token mapping to '{3}'.",
                            session.SessionId,
                            session.DeviceIdentifier,
                            oldPushToken,
                            newPushToken != null ? newPushToken.ToString() : "<none>");
                        sessionsByPushToken.Remove(oldPushToken);
                    }
                    else
                    {
                        Logger.Verbose(
                            "Skipping removing existing push token mapping for session '{0}' for device '{1}' for "
                            + "old push token '{2}' as part of updating of push token mapping to '{3}' as the push "
                            + "token is registered to a different session '{4}' for device '{5}'.",
                            session.SessionId,
                            session.DeviceIdentifier,
                            oldPushToken,
                            newPushToken != null ? newPushToken.ToString() : "<none>",
                            currentSessionOnTokenBeingReplaced.SessionId,
                            currentSessionOnTokenBeingReplaced.DeviceIdentifier);
                    }
                }

                if (newPushToken == null)
                {
                    Logger.Verbose(
                        "Abandoning setting new push token mapping for session '{0}' for device '{1}' as the "
                        + "push token was updated from '{2}' to '<none>'.",
                        session.SessionId,
                        session.DeviceIdentifier,
                        oldPushToken);
                    // When the new token is null, the result still reports an update, because the
                    // old mapping may have been removed above.
                    return new AddOrUpdateSessionResult(true, Enumerable.Empty<IUserServicesSession>());
                }

                // Make sure we aren't removing an existing session by cleaning up the non-preferred session using the
                // same push token. Typically this would only occur if the new push token is one already seen/known by
                // this cache, however, we have seen some cases where mobiles do weird things with tokens,
                // especially early in a mobile apps lifecycle.
                if (sessionsByPushToken.ContainsKey(newPushToken))
                {
                    duplicateSession = sessionsByPushToken[newPushToken];

                    // Ignore if the session already has the new push token set.
                    if (session.SessionId.Equals(duplicateSession.SessionId, StringComparison.Ordinal))
                    {
                        Logger.Verbose(
                            "Ignoring request to update push token mapping for session '{0}' as the session is "
                            + "already registered with the new push token '{1}'.",
                            session.SessionId,
                            newPushToken);
                        return new AddOrUpdateSessionResult(true, Enumerable.Empty<IUserServicesSession>());
                    }

                    Logger.Verbose(
                        "Updating push token mapping for new push token '{0}' for session '{1}' for device ID '{2}' "
                        + "and removing existing session '{3}' for device '{4}' using that push token.",
                        newPushToken,
                        session.SessionId,
                        session.DeviceIdentifier,
                        duplicateSession.SessionId,
                        duplicateSession.DeviceIdentifier);

                    // The session that already held the new token is dropped from every map and
                    // the counter. The caller receives it in the result so it can be disposed.
                    RemoveSession(duplicateSession);
                }
                else
                {
                    Logger.Verbose(
                        "Adding push token mapping for new push token '{0}' for session '{1}' for device '{2}' as "
                        + "there is no existing session using that push token.",
                        newPushToken,
                        session.SessionId,
                        session.DeviceIdentifier);
                }

                // The session's own DevicePushToken is not read here. The map is keyed by
                // newPushToken, so RemoveSession later removes by whatever token the session
                // reports at that time.
                sessionsByPushToken[newPushToken] = session;
            }
            finally
            {
                sessionsLock.ExitWriteLock();
            }

            return duplicateSession != null
                ? new AddOrUpdateSessionResult(true, duplicateSession.ToEnumerable())
                : new AddOrUpdateSessionResult(true, Enumerable.Empty<IUserServicesSession>());
        }

        /// <summary>
        ///     Gets the number of sessions currently stored in this cache.
        /// </summary>
        /// <returns>The number of sessions currently stored in this cache.</returns>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public int GetSessionCount()
        {
            disposalFlag.AssertNotDisposed("Cannot retrieve session count as this instance has been disposed.");

            sessionsLock.EnterReadLock();
            try
            {
                // The count comes from sessionsById, so it includes sessions whose push token
                // mapping was lost in a token update.
                return sessionsById.Count;
            }
            finally
            {
                sessionsLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Gets the session matching the specified session identifier. If the session identifier is
        ///     not recognized by this cache, a null value will be returned.
        /// </summary>
        /// <param name="sessionId">The session identifier to search for.</param>
        /// <returns>The session matching the specified session identifier.</returns>
        /// <exception cref="ArgumentException">
        ///     If the supplied session identifier is invalid.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public IUserServicesSession GetSession(string sessionId)
        {
            AssertionHelper.NotNull(sessionId, "sessionId");

            disposalFlag.AssertNotDisposed("Cannot get session as this instance has been disposed.");

            sessionsLock.EnterReadLock();
            try
            {
                // ContainsKey followed by the indexer is consistent only because both run under
                // the same read lock.
                return sessionsById.ContainsKey(sessionId) ? sessionsById[sessionId] : null;
            }
            finally
            {
                sessionsLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Gets the session matching the specified file download session identifier. If the file download session
        ///     identifier is not recognized by this cache, a null value will be returned.
        /// </summary>
        /// <param name="fileDownloadSessionId">The file download session identifier to search for.</param>
        /// <returns>The session matching the specified file download session identifier.</returns>
        /// <exception cref="ArgumentException">
        ///     If the supplied file download session identifier is null or empty.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public IUserServicesSession GetSessionByFileDownloadSessionId(string fileDownloadSessionId)
        {
            // Unlike GetSession, an empty identifier is rejected here as well as a null one.
            AssertionHelper.NotNullOrEmpty(fileDownloadSessionId, "fileDownloadSessionId");

            disposalFlag.AssertNotDisposed("Cannot get session as this instance has been disposed.");

            sessionsLock.EnterReadLock();
            try
            {
                return sessionsByFileDownloadSessionId.ContainsKey(fileDownloadSessionId)
                    ? sessionsByFileDownloadSessionId[fileDownloadSessionId]
                    : null;
            }
            finally
            {
                sessionsLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Determines whether there is an existing session present in the cache with the specified session identifier.
        /// </summary>
        /// <param name="sessionId">The session identifier to check for.</param>
        /// <returns>
        ///     True if the session exists, false otherwise.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///     If the supplied session identifier is invalid.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public bool HasSession(string sessionId)
        {
            AssertionHelper.NotNull(sessionId, "sessionId");

            disposalFlag.AssertNotDisposed("Cannot determine session availability as this instance has been disposed.");

            sessionsLock.EnterReadLock();
            try
            {
                return sessionsById.ContainsKey(sessionId);
            }
            finally
            {
                sessionsLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Determines whether there is an existing session present in the cache with the specified session identifier.
        /// </summary>
        /// <param name="deviceIdentifier">The device identifier to check for.</param>
        /// <returns>
        ///     True if the session exists, false otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     If the supplied device identifier is null.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public bool HasSession(IDeviceIdentifier deviceIdentifier)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");

            disposalFlag.AssertNotDisposed("Cannot determine session availability as this instance has been disposed.");

            sessionsLock.EnterReadLock();
            try
            {
                return sessionsByDeviceIdentifier.ContainsKey(deviceIdentifier);
            }
            finally
            {
                sessionsLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Determines whether there is an existing session present in the cache with the specified session identifier.
        /// </summary>
        /// <param name="devicePushToken">The device push token identifier to check for.</param>
        /// <returns>
        ///     True if the session exists, false otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     If the supplied device push token is null.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public bool HasSession(IDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNull(devicePushToken, "devicePushToken");

            disposalFlag.AssertNotDisposed("Cannot determine session availability as this instance has been disposed.");

            sessionsLock.EnterReadLock();
            try
            {
                return sessionsByPushToken.ContainsKey(devicePushToken);
            }
            finally
            {
                sessionsLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Gets all of the sessions currently stored in this cache as an enumerable collection.
        /// </summary>
        /// <returns>All of the sessions currently stored in this cache.</returns>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public IEnumerable<IUserServicesSession> GetAllSessions()
        {
            disposalFlag.AssertNotDisposed("Cannot retrieve all sessions as this instance has been disposed.");

            sessionsLock.EnterReadLock();
            try
            {
                // A copy is returned so callers can enumerate after the read lock is released
                // without racing writers.
                return sessionsById.Values.ToList();
            }
            finally
            {
                sessionsLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Attempts to remove the specified session from this cache, if it has been stored therein.
        /// </summary>
        /// <param name="session">The session to remove.</param>
        /// <returns>True if the session was removed, false otherwise.</returns>
        /// <exception cref="ObjectDisposedException">
        ///     If this object instance has already been disposed of.
        /// </exception>
        public bool RemoveSession(IUserServicesSession session)
        {
            AssertionHelper.NotNull(session, "session");

            disposalFlag.AssertNotDisposed("Cannot remove session as this instance has been disposed.");

            sessionsLock.EnterWriteLock();
            try
            {
                // Presence is decided by SessionId alone. The other maps are then cleared by this
                // object's current keys, even if those keys now belong to another session.
                if (!sessionsById.ContainsKey(session.SessionId))
                {
                    return false;
                }

                sessionsById.Remove(session.SessionId);
                sessionsByFileDownloadSessionId.Remove(session.FileDownloadSessionId);
                sessionsByDeviceIdentifier.Remove(session.DeviceIdentifier);

                if (session.DevicePushToken != null)
                {
                    sessionsByPushToken.Remove(session.DevicePushToken);
                }
            }
            finally
            {
                sessionsLock.ExitWriteLock();
            }

            // The counter is decremented only when a session was actually removed, keeping it in
            // step with adds.
            sessionsCounter.Decrement();
            return true;
        }

        /// <summary>
        ///     Removes all sessions stored in this cache and returns a collection of those previously stored sessions.
        /// </summary>
        /// <returns>
        ///     A collection of sessions that were previously stored in this cache.
        /// </returns>
        public IEnumerable<IUserServicesSession> Clear()
        {
            // Clear has no disposal check. Calling it after Dispose reaches the disposed lock and
            // throws from ReaderWriterLockSlim.
            IEnumerable<IUserServicesSession> previouslyStoredSessions;

            sessionsLock.EnterWriteLock();
            try
            {
                // A snapshot is taken with ToArray, so the returned sessions and the count below
                // are unaffected by the Clear calls that follow.
                previouslyStoredSessions = sessionsById.Values.ToArray();
                sessionsById.Clear();
                sessionsByFileDownloadSessionId.Clear();
                sessionsByDeviceIdentifier.Clear();
                sessionsByPushToken.Clear();
            }
            finally
            {
                sessionsLock.ExitWriteLock();
            }

            sessionsCounter.Decrement(previouslyStoredSessions.Count());
            return previouslyStoredSessions;
        }
    }
}
