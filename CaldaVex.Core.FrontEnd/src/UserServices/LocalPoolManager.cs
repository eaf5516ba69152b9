namespace CaldaVex.Core.FrontEnd.UserServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    ///     The pool of a single server: it keeps the sessions of this server only, is active from
    ///     <see cref="Initialize" /> until it is disposed, and declares the older sessions of a device or push token
    ///     duplicates of its newest one.
    /// </summary>
    public sealed class LocalPoolManager : IPoolManager
    {
        private readonly object syncRoot = new object();

        private readonly Dictionary<string, PooledSession> sessions = new Dictionary<string, PooledSession>(StringComparer.Ordinal);

        public event EventHandler<ActiveStateChangedEventArgs> ActiveStateChanged;

        public event EventHandler<LocalDuplicateSessionDetectedEventArgs> LocalDuplicateSessionDetected;

        public bool IsActive { get; private set; }

        public void Initialize()
        {
            IsActive = true;
            Logger.Info("Initialized pool manager '{0}'.", this);
            EventUtilities.SafeRaise(this, ref ActiveStateChanged, new ActiveStateChangedEventArgs(true));
        }

        public Task<int> GetActiveSessionsCountAsync()
        {
            lock (syncRoot)
            {
                return Task.FromResult(sessions.Count);
            }
        }

        public Task RegisterSessionAsync(string sessionId, IDeviceIdentifier deviceId, IDevicePushToken devicePushToken, DateTimeOffset localSessionInitiatedTime)
        {
            AssertionHelper.NotNullOrEmpty(sessionId, nameof(sessionId));
            AssertionHelper.NotNull(deviceId, nameof(deviceId));
            AssertActive("register a session");

            lock (syncRoot)
            {
                sessions[sessionId] = new PooledSession(sessionId, deviceId, devicePushToken, localSessionInitiatedTime);
            }

            return Task.CompletedTask;
        }

        public Task MarkNonPreferredSessionsAsDuplicateAsync(IDeviceIdentifier deviceId, IDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNull(deviceId, nameof(deviceId));
            AssertActive("mark duplicate sessions");

            List<PooledSession> duplicates;
            lock (syncRoot)
            {
                // The newest session of the device (or of the push token) is preferred; the others are duplicates.
                var sameDevice = sessions.Values.Where(s => Equals(s.DeviceId, deviceId) || (devicePushToken != null && Equals(s.PushToken, devicePushToken)))
                                                .OrderByDescending(s => s.InitiatedAt).ToList();
                duplicates = sameDevice.Skip(1).ToList();
                duplicates.ForEach(s => sessions.Remove(s.SessionId));
            }

            foreach (var duplicate in duplicates)
            {
                Logger.Verbose("Declaring session '{0}' of device '{1}' a duplicate.", duplicate.SessionId, duplicate.DeviceId);
                EventUtilities.SafeRaise(this, ref LocalDuplicateSessionDetected, new LocalDuplicateSessionDetectedEventArgs(duplicate.SessionId));
            }

            return Task.CompletedTask;
        }

        public Task MarkSessionAsTerminatedAsync(string sessionId)
        {
            AssertionHelper.NotNullOrEmpty(sessionId, nameof(sessionId));

            lock (syncRoot)
            {
                sessions.Remove(sessionId);
            }

            return Task.CompletedTask;
        }

        public Task UpdatePushTokenForSessionAsync(string sessionId, IDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNullOrEmpty(sessionId, nameof(sessionId));
            AssertActive("update a push token");

            lock (syncRoot)
            {
                if (sessions.TryGetValue(sessionId, out var session))
                {
                    session.PushToken = devicePushToken;
                }
            }

            return Task.CompletedTask;
        }

        public void Dispose()
        {
            if (!IsActive)
            {
                return;
            }

            IsActive = false;
            EventUtilities.SafeRaise(this, ref ActiveStateChanged, new ActiveStateChangedEventArgs(false));
        }

        public override string ToString()
        {
            return string.Format("[Local Pool Manager: Is Active='{0}']", IsActive);
        }

        private void AssertActive(string operation)
        {
            if (!IsActive)
            {
                throw new InvalidOperationException(string.Format("Cannot {0} as the pool manager is not active.", operation));
            }
        }

        private sealed class PooledSession
        {
            public PooledSession(string sessionId, IDeviceIdentifier deviceId, IDevicePushToken pushToken, DateTimeOffset initiatedAt)
            {
                SessionId = sessionId;
                DeviceId = deviceId;
                PushToken = pushToken;
                InitiatedAt = initiatedAt;
            }

            public string SessionId { get; }

            public IDeviceIdentifier DeviceId { get; }

            public IDevicePushToken PushToken { get; set; }

            public DateTimeOffset InitiatedAt { get; }
        }
    }
}
