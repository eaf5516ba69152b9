namespace CaldaVex.Core.Tests.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.Web;
    using CaldaVex.Core.Host.Data.Database;
    using CaldaVex.Core.Host.Data.Pooling;
    using CaldaVex.Core.Host.Pooling;
    using Xunit;

    /// <summary>
    ///     The pool manager the host uses when mobile pooling is on, over a pool database in memory.
    /// </summary>
    public sealed class DatabasePoolManagerTests
    {
        private static readonly TimeSpan Heartbeat = TimeSpan.FromMinutes(10);

        private readonly InMemorySessionPool pool = new InMemorySessionPool();

        [Fact]
        public async Task SessionsRegisterCountAcrossLiveServersAndTerminate()
        {
            using (var poolManager = new DatabasePoolManager(pool, "local", "machine", Heartbeat))
            {
                poolManager.Initialize();
                pool.ServerInstances.Add(new ServerInstance("gone", "other") { LastCommunicationTime = DateTime.UtcNow.AddHours(-1) });
                pool.Sessions.Add(new Session("gone", "stale", "device-0") { StartedAt = DateTime.UtcNow.AddHours(-1) });

                await poolManager.RegisterSessionAsync("first", new WebDeviceIdentifier("device-1"), null, DateTimeOffset.UtcNow);
                await poolManager.RegisterSessionAsync("second", new WebDeviceIdentifier("device-2"), null, DateTimeOffset.UtcNow);
                Assert.Equal(2, await poolManager.GetActiveSessionsCountAsync());

                await poolManager.MarkSessionAsTerminatedAsync("first");
                Assert.Equal(1, await poolManager.GetActiveSessionsCountAsync());
                Assert.Equal(SessionRegistrationFailureReason.SessionDoesNotExist, (await Assert.ThrowsAsync<SessionRegistrationException>(() => poolManager.MarkSessionAsTerminatedAsync("unknown"))).FailureReason);
                Assert.Equal(SessionRegistrationFailureReason.SessionNotHomedLocally, (await Assert.ThrowsAsync<SessionRegistrationException>(() => poolManager.MarkSessionAsTerminatedAsync("stale"))).FailureReason);
            }

            Assert.Equal(ServerInstanceState.Inactive, pool.ServerInstances.Single(i => i.InstanceId == "local").State);
        }

        [Fact]
        public async Task OlderSessionOfADeviceOnAnotherServerEndsThereOnItsHeartbeat()
        {
            var device = new WebDeviceIdentifier("device");
            var duplicatesOnA = new List<string>();
            var duplicatesOnB = new List<string>();
            using (var serverA = new DatabasePoolManager(pool, "a", "machine-a", Heartbeat))
            using (var serverB = new DatabasePoolManager(pool, "b", "machine-b", Heartbeat))
            {
                serverA.LocalDuplicateSessionDetected += (sender, e) => duplicatesOnA.Add(e.SessionId);
                serverB.LocalDuplicateSessionDetected += (sender, e) => duplicatesOnB.Add(e.SessionId);
                serverA.Initialize();
                serverB.Initialize();
                await serverA.RegisterSessionAsync("on-a", device, null, DateTimeOffset.UtcNow.AddMinutes(-1));
                await serverB.RegisterSessionAsync("on-b", device, null, DateTimeOffset.UtcNow);

                await serverB.MarkNonPreferredSessionsAsDuplicateAsync(device, null);
                Assert.Empty(duplicatesOnB);
                Assert.Equal(PooledSessionState.Duplicate, pool.Sessions.Single(s => s.SessionId == "on-a").State);

                await serverA.HeartbeatAsync();
                Assert.Equal(new[] { "on-a" }, duplicatesOnA);
                Assert.Equal(PooledSessionState.Terminated, pool.Sessions.Single(s => s.SessionId == "on-a").State);
                Assert.Equal(1, await serverA.GetActiveSessionsCountAsync());
            }
        }

        [Fact]
        public async Task DatabaseFailuresStopTheJoinOrMakeTheServerInactive()
        {
            pool.Failure = DatabaseOperationFailureReason.InvalidDatabase;
            var refused = Assert.Throws<PoolConnectionException>(() => new DatabasePoolManager(pool, "local", "machine", Heartbeat).Initialize());
            Assert.Equal(PoolConnectionFailureReason.InfrastructureInstallationRequired, refused.FailureReason);

            pool.Failure = null;
            using (var poolManager = new DatabasePoolManager(pool, "local", "machine", Heartbeat))
            {
                var states = new List<bool>();
                poolManager.ActiveStateChanged += (sender, e) => states.Add(e.IsActive);
                poolManager.Initialize();

                pool.Failure = DatabaseOperationFailureReason.ServerNotReachable;
                await poolManager.HeartbeatAsync();
                Assert.False(poolManager.IsActive);
                await Assert.ThrowsAsync<InvalidOperationException>(() => poolManager.RegisterSessionAsync("late", new WebDeviceIdentifier("device"), null, DateTimeOffset.UtcNow));

                pool.Failure = null;
                await poolManager.HeartbeatAsync();
                Assert.Equal(new[] { true, false, true }, states);
            }
        }
    }
}
