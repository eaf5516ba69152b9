namespace CaldaVex.Core.Host.Pooling
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host.Data.Database;
    using CaldaVex.Core.Host.Data.Pooling;

    /// <summary>
    ///     The pool of several servers sharing one pool database (tables ServerInstances and Sessions): this server
    ///     registers itself as a server instance and its sessions under it, keeps its instance alive on every
    ///     heartbeat, and is active while the database answers. The newest session of a device (or push token)
    ///     across the pool is preferred; the others are marked duplicates, and each server removes its own duplicates
    ///     (at once when they are its own, on its next heartbeat when another server marked them). Active sessions
    ///     are counted across the server instances that are active and were heard from within three heartbeats.
    ///     Devices and push tokens are stored by their string forms, which name their kind and value.
    /// </summary>
    internal sealed class DatabasePoolManager : IPoolManager
    {
        private readonly ISessionPoolDbContextFactory dbContextFactory;

        private readonly string instanceId;

        private readonly string machineName;

        private readonly TimeSpan heartbeatInterval;

        private Timer heartbeatTimer;

        private int isHeartbeatRunning;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DatabasePoolManager" /> class.
        /// </summary>
        /// <param name="dbContextFactory">The factory of the pool database contexts.</param>
        /// <param name="instanceId">The identifier of this server instance in the pool.</param>
        /// <param name="machineName">The name of the machine running this server instance.</param>
        /// <param name="heartbeatInterval">The time between two heartbeats of this server instance.</param>
        public DatabasePoolManager(ISessionPoolDbContextFactory dbContextFactory, string instanceId, string machineName, TimeSpan heartbeatInterval)
        {
            AssertionHelper.NotNull(dbContextFactory, nameof(dbContextFactory));
            AssertionHelper.NotNullOrEmpty(instanceId, nameof(instanceId));
            AssertionHelper.NotNullOrEmpty(machineName, nameof(machineName));

            this.dbContextFactory = dbContextFactory;
            this.instanceId = instanceId;
            this.machineName = machineName;
            this.heartbeatInterval = heartbeatInterval;
        }

        public event EventHandler<ActiveStateChangedEventArgs> ActiveStateChanged;

        public event EventHandler<LocalDuplicateSessionDetectedEventArgs> LocalDuplicateSessionDetected;

        public bool IsActive { get; private set; }

        /// <summary>
        ///     Registers this server instance in the pool and starts its heartbeat.
        /// </summary>
        /// <exception cref="PoolConnectionException">The pool database cannot be used; the failure reason says why.</exception>
        public void Initialize()
        {
            try
            {
                SynchronizeAsync(false).GetAwaiter().GetResult();
            }
            catch (DatabaseOperationException ex)
            {
                throw new PoolConnectionException(string.Format("Cannot join the pool as its database failed with '{0}'. See the inner exception for details.", ex.FailureReason), ex, GetPoolConnectionFailureReason(ex.FailureReason));
            }
            catch (ArgumentException ex)
            {
                throw new PoolConnectionException("Cannot join the pool as its connection string is not valid. See the inner exception for details.", ex, PoolConnectionFailureReason.ConfigurationInvalid);
            }

            SetActive(true);
            heartbeatTimer = new Timer(_ => HeartbeatAsync(), null, heartbeatInterval, heartbeatInterval);
            Logger.Info("Initialized pool manager '{0}'.", this);
        }

        public Task<int> GetActiveSessionsCountAsync()
        {
            var liveSince = DateTime.UtcNow - TimeSpan.FromTicks(heartbeatInterval.Ticks * 3);
            return ExecuteAsync("count the active sessions", context => context.ServerInstances.QueryAsync(instances => context.Sessions.QueryAsync(sessions => sessions
                .Where(s => s.State == PooledSessionState.Active && instances.Any(i => i.InstanceId == s.ServerInstanceId && i.State == ServerInstanceState.Active && i.LastCommunicationTime >= liveSince))
                .CountAsync())));
        }

        public Task RegisterSessionAsync(string sessionId, IDeviceIdentifier deviceId, IDevicePushToken devicePushToken, DateTimeOffset localSessionInitiatedTime)
        {
            AssertionHelper.NotNullOrEmpty(sessionId, nameof(sessionId));
            AssertionHelper.NotNull(deviceId, nameof(deviceId));
            AssertActive("register a session");

            return ExecuteAsync("register a session", context =>
            {
                context.Sessions.Add(new Session(instanceId, sessionId, deviceId.ToString()) { StartedAt = localSessionInitiatedTime.UtcDateTime, PushToken = devicePushToken?.ToString() });
                return context.SaveChangesAsync(CancellationToken.None);
            });
        }

        public async Task MarkNonPreferredSessionsAsDuplicateAsync(IDeviceIdentifier deviceId, IDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNull(deviceId, nameof(deviceId));
            AssertActive("mark duplicate sessions");

            var device = deviceId.ToString();
            var pushToken = devicePushToken?.ToString();
            var localDuplicates = await ExecuteAsync("mark duplicate sessions", async context =>
            {
                var sameDevice = await context.Sessions.QueryAsync(sessions => pushToken == null
                    ? sessions.Where(s => s.State == PooledSessionState.Active && s.DeviceId == device)
                    : sessions.Where(s => s.State == PooledSessionState.Active && (s.DeviceId == device || s.PushToken == pushToken)), CancellationToken.None);

                // The newest session of the device (or of the push token) is preferred; this server ends its own
                // duplicates now, the other servers end theirs on their next heartbeat.
                var duplicates = sameDevice.OrderByDescending(s => s.StartedAt).Skip(1).ToList();
                duplicates.ForEach(s => s.State = s.ServerInstanceId == instanceId ? PooledSessionState.Terminated : PooledSessionState.Duplicate);
                await context.SaveChangesAsync(CancellationToken.None);
                return duplicates.Where(s => s.ServerInstanceId == instanceId).ToList();
            });
            RaiseLocalDuplicates(localDuplicates);
        }

        public Task MarkSessionAsTerminatedAsync(string sessionId)
        {
            AssertionHelper.NotNullOrEmpty(sessionId, nameof(sessionId));

            return ExecuteAsync("mark a session terminated", async context =>
            {
                var session = await GetLocalSessionAsync(context, sessionId);
                session.State = PooledSessionState.Terminated;
                return await context.SaveChangesAsync(CancellationToken.None);
            });
        }

        public Task UpdatePushTokenForSessionAsync(string sessionId, IDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNullOrEmpty(sessionId, nameof(sessionId));
            AssertActive("update a push token");

            return ExecuteAsync("update a push token", async context =>
            {
                var session = await GetLocalSessionAsync(context, sessionId);
                if (session.State != PooledSessionState.Active)
                {
                    throw new SessionRegistrationException(string.Format("Cannot update the push token of session '{0}' as it is '{1}' in the pool.", sessionId, session.State), SessionRegistrationFailureReason.SessionInvalidState);
                }

                session.PushToken = devicePushToken?.ToString();
                return await context.SaveChangesAsync(CancellationToken.None);
            });
        }

        /// <summary>
        ///     Stops the heartbeat and leaves the pool: this server instance becomes inactive, so that its sessions
        ///     no longer count.
        /// </summary>
        public void Dispose()
        {
            if (heartbeatTimer == null)
            {
                return;
            }

            heartbeatTimer.Dispose();
            heartbeatTimer = null;
            try
            {
                using (var context = dbContextFactory.Create())
                {
                    var instance = context.ServerInstances.QueryAsync(q => q.Where(i => i.InstanceId == instanceId), CancellationToken.None).GetAwaiter().GetResult().SingleOrDefault();
                    if (instance != null)
                    {
                        instance.State = ServerInstanceState.Inactive;
                        context.SaveChangesAsync(CancellationToken.None).GetAwaiter().GetResult();
                    }
                }
            }
            catch (DatabaseOperationException ex)
            {
                Logger.Warn("Could not mark server instance '{0}' inactive in the pool.", ex, instanceId);
            }

            SetActive(false);
        }

        public override string ToString()
        {
            return string.Format("[Database Pool Manager: Instance ID='{0}', Machine Name='{1}', Is Active='{2}']", instanceId, machineName, IsActive);
        }

        /// <summary>
        ///     Keeps this server instance alive in the pool and ends the sessions that another server declared
        ///     duplicates; a database failure makes this server inactive until a later heartbeat succeeds.
        /// </summary>
        internal async Task HeartbeatAsync()
        {
            if (Interlocked.Exchange(ref isHeartbeatRunning, 1) == 1)
            {
                return;
            }

            try
            {
                var wasActive = IsActive;
                var duplicates = await SynchronizeAsync(wasActive);
                SetActive(heartbeatTimer != null);

                // After a lost database the local sessions are gone already; only an active server has duplicates to end.
                if (wasActive)
                {
                    RaiseLocalDuplicates(duplicates);
                }
            }
            catch (DatabaseOperationException ex)
            {
                Logger.Error("Pool manager '{0}' lost the pool database.", ex, this);
                SetActive(false);
            }
            finally
            {
                Interlocked.Exchange(ref isHeartbeatRunning, 0);
            }
        }

        private static PoolConnectionFailureReason GetPoolConnectionFailureReason(DatabaseOperationFailureReason reason)
        {
            switch (reason)
            {
                case DatabaseOperationFailureReason.InvalidDatabase:
                case DatabaseOperationFailureReason.InvalidDatabaseSchema:
                    return PoolConnectionFailureReason.InfrastructureInstallationRequired;
                case DatabaseOperationFailureReason.InvalidTableSchema:
                    return PoolConnectionFailureReason.InfrastructureUpdateRequired;
                case DatabaseOperationFailureReason.InvalidServerName:
                case DatabaseOperationFailureReason.InvalidInstance:
                case DatabaseOperationFailureReason.InvalidCredentials:
                case DatabaseOperationFailureReason.InvalidPermissions:
                case DatabaseOperationFailureReason.PasswordExpired:
                    return PoolConnectionFailureReason.ConfigurationInvalid;
                case DatabaseOperationFailureReason.ServerNotReachable:
                case DatabaseOperationFailureReason.ServerDidNotRespond:
                case DatabaseOperationFailureReason.ConnectionRefused:
                case DatabaseOperationFailureReason.ConnectionFailed:
                case DatabaseOperationFailureReason.HandshakeFailed:
                case DatabaseOperationFailureReason.OperationTimedOut:
                    return PoolConnectionFailureReason.InfrastructureUnreachable;
                default:
                    return PoolConnectionFailureReason.InitialConnectionFailed;
            }
        }

        /// <summary>
        ///     Gets a session of this server instance, or throws why it cannot be had.
        /// </summary>
        private async Task<Session> GetLocalSessionAsync(ISessionPoolDbContext context, string sessionId)
        {
            var session = (await context.Sessions.QueryAsync(q => q.Where(s => s.SessionId == sessionId), CancellationToken.None)).SingleOrDefault();
            if (session == null)
            {
                throw new SessionRegistrationException(string.Format("Session '{0}' is not in the pool.", sessionId), SessionRegistrationFailureReason.SessionDoesNotExist);
            }

            if (session.ServerInstanceId != instanceId)
            {
                throw new SessionRegistrationException(string.Format("Session '{0}' belongs to server instance '{1}'.", sessionId, session.ServerInstanceId), SessionRegistrationFailureReason.SessionNotHomedLocally);
            }

            return session;
        }

        /// <summary>
        ///     Writes this server instance as active and heard from now, and ends its sessions that are duplicates or,
        ///     when the server was not active (its local sessions are gone), all its sessions still open.
        /// </summary>
        /// <returns>The sessions ended.</returns>
        private async Task<List<Session>> SynchronizeAsync(bool wasActive)
        {
            using (var context = dbContextFactory.Create())
            {
                var instance = (await context.ServerInstances.QueryAsync(q => q.Where(i => i.InstanceId == instanceId), CancellationToken.None)).SingleOrDefault()
                               ?? context.ServerInstances.Add(new ServerInstance(instanceId, machineName));
                instance.State = ServerInstanceState.Active;
                instance.LastCommunicationTime = DateTime.UtcNow;
                var ended = await context.Sessions.QueryAsync(q => wasActive
                    ? q.Where(s => s.ServerInstanceId == instanceId && s.State == PooledSessionState.Duplicate)
                    : q.Where(s => s.ServerInstanceId == instanceId && s.State != PooledSessionState.Terminated), CancellationToken.None);
                ended.ForEach(s => s.State = PooledSessionState.Terminated);
                await context.SaveChangesAsync(CancellationToken.None);
                return ended;
            }
        }

        private void AssertActive(string operation)
        {
            if (!IsActive)
            {
                throw new InvalidOperationException(string.Format("Cannot {0} as the pool manager is not active.", operation));
            }
        }

        private async Task<T> ExecuteAsync<T>(string operation, Func<ISessionPoolDbContext, Task<T>> action)
        {
            try
            {
                using (var context = dbContextFactory.Create())
                {
                    return await action(context);
                }
            }
            catch (DatabaseOperationException ex)
            {
                var reason = ex.FailureReason == DatabaseOperationFailureReason.UniqueKeyViolated ? SessionRegistrationFailureReason.DuplicateSession
                    : ex.FailureReason == DatabaseOperationFailureReason.ConcurrentUpdate ? SessionRegistrationFailureReason.SessionInvalidState
                    : SessionRegistrationFailureReason.ConnectionFailure;
                throw new SessionRegistrationException(string.Format("Cannot {0} as the pool database failed with '{1}'. See the inner exception for details.", operation, ex.FailureReason), ex, reason);
            }
        }

        private void RaiseLocalDuplicates(IEnumerable<Session> duplicates)
        {
            foreach (var duplicate in duplicates)
            {
                Logger.Verbose("Declaring session '{0}' of device '{1}' a duplicate.", duplicate.SessionId, duplicate.DeviceId);
                EventUtilities.SafeRaise(this, ref LocalDuplicateSessionDetected, new LocalDuplicateSessionDetectedEventArgs(duplicate.SessionId));
            }
        }

        private void SetActive(bool isActive)
        {
            if (IsActive == isActive)
            {
                return;
            }

            IsActive = isActive;
            EventUtilities.SafeRaise(this, ref ActiveStateChanged, new ActiveStateChangedEventArgs(isActive));
        }
    }
}
