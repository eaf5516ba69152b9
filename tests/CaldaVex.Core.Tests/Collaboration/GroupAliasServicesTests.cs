using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors.GroupAlias;
using CaldaVex.Core.Collaboration.Connectors.GroupAlias.V192;
using CaldaVex.Core.Collaboration.EventSourcing;
using Xunit;

namespace CaldaVex.Core.Tests.Collaboration
{
    public sealed class GroupAliasServicesTests
    {
        private readonly InMemoryEventsStore<BaseGroupAliasEventData> store = new InMemoryEventsStore<BaseGroupAliasEventData>();

        private GroupAliasServices CreateServices()
        {
            return new GroupAliasServices(new GroupAliasAggregateFactory(store, new EventBus<BaseGroupAliasEventData>(), TimeSpan.FromMinutes(5)));
        }

        [Fact]
        public async Task SetAliasIsStoredAndAnnouncedWithTheClientId()
        {
            using (var services = CreateServices())
            {
                GroupAliasUpdatedEventArgs update = null;
                services.GroupAliasUpdated += (sender, args) => update = args;

                long version = await services.SetGroupAliasAsync("group", "sip:ann@example.org", "Annie", "client-1");
                IReadOnlyDictionary<string, string> aliases = await services.GetGroupAliasesAsync("group", new[] { "SIP:ANN@example.org", "sip:bob@example.org" });

                Assert.Equal(1, version);
                Assert.Equal("Annie", Assert.Single(aliases).Value);
                Assert.Equal("client-1", update.ClientId);
                Assert.Equal("Annie", update.Alias);
            }
        }

        [Fact]
        public async Task AliasHeldByAnotherUserIsRefusedAndTheRecordStaysWhole()
        {
            using (var services = CreateServices())
            {
                await services.SetGroupAliasAsync("group", "sip:ann@example.org", "Annie", "client-1");

                var exception = await Assert.ThrowsAsync<GroupAliasUpdateException>(
                    () => services.SetGroupAliasAsync("group", "sip:bob@example.org", "ANNIE", "client-2"));
                Assert.Equal(GroupAliasUpdateFailureReason.AliasAlreadyInUse, exception.FailureReason);

                Assert.Equal(2, await services.SetGroupAliasAsync("group", "sip:bob@example.org", "Bobby", "client-2"));
            }

            // A new aggregate replays the record from the store without a gap.
            using (var services = CreateServices())
            {
                var aliases = await services.GetGroupAliasesAsync("group", new[] { "sip:ann@example.org", "sip:bob@example.org" });
                Assert.Equal("Bobby", aliases["sip:bob@example.org"]);
            }
        }

        [Fact]
        public async Task BatchReceivedOutOfOrderIsIntegratedInEventOrder()
        {
            var bus = new EventBus<BaseGroupAliasEventData>();
            using (var services = new GroupAliasServices(new GroupAliasAggregateFactory(store, bus, TimeSpan.FromMinutes(5))))
            {
                await services.GetGroupAliasesAsync("group", new string[0]);
                bus.Publish(new[]
                {
                    new AggregateEvent<BaseGroupAliasEventData>(2, "group", "r2", DateTimeOffset.UtcNow, string.Empty, new V192SetGroupAliasEventData("Bobby", "sip:bob@example.org")),
                    new AggregateEvent<BaseGroupAliasEventData>(1, "group", "r1", DateTimeOffset.UtcNow, string.Empty, new V192SetGroupAliasEventData("Annie", "sip:ann@example.org")),
                });

                // The command is buffered behind the received batch, so it is numbered after it.
                Assert.Equal(3, await services.SetGroupAliasAsync("group", "sip:cat@example.org", "Cat", "client-1"));
                Assert.Equal(2, (await services.GetGroupAliasesAsync("group", new[] { "sip:ann@example.org", "sip:bob@example.org" })).Count);
            }
        }

        [Fact]
        public async Task BatchReceivedWhileTheRecordIsReadIsIntegratedOnce()
        {
            var annie = new AggregateEvent<BaseGroupAliasEventData>(1, "group", "r1", DateTimeOffset.UtcNow, string.Empty, new V192SetGroupAliasEventData("Annie", "sip:ann@example.org"));
            await store.AddEventsAsync(new[] { annie }, CancellationToken.None);
            var heldStore = new HeldEventsStore(store);
            var bus = new EventBus<BaseGroupAliasEventData>();
            using (var services = new GroupAliasServices(new GroupAliasAggregateFactory(heldStore, bus, TimeSpan.FromMinutes(5))))
            {
                var updated = new TaskCompletionSource<bool>();
                services.GroupAliasUpdated += (sender, args) => updated.TrySetResult(true);
                Task<IReadOnlyDictionary<string, string>> aliases = services.GetGroupAliasesAsync("group", new[] { "sip:ann@example.org" });

                // The batch arrives while the start-up read of the record is still under way.
                bus.Publish(new[] { annie });
                await Task.WhenAny(updated.Task, Task.Delay(500));
                heldStore.Release.SetResult(null);

                Assert.Equal("Annie", Assert.Single(await aliases).Value);
            }
        }

        [Fact]
        public async Task SettingTheSameAliasAgainIsRefusedAndAnEmptyAliasClearsIt()
        {
            using (var services = CreateServices())
            {
                await services.SetGroupAliasAsync("group", "sip:ann@example.org", "Annie", "client-1");

                var exception = await Assert.ThrowsAsync<GroupAliasUpdateException>(
                    () => services.SetGroupAliasAsync("group", "sip:ann@example.org", "Annie", "client-1"));
                Assert.Equal(GroupAliasUpdateFailureReason.AliasAlreadySet, exception.FailureReason);

                await services.SetGroupAliasAsync("group", "sip:ann@example.org", string.Empty, "client-1");
                Assert.Empty(await services.GetGroupAliasesAsync("group", new[] { "sip:ann@example.org" }));
            }
        }

        /// <summary>
        /// Holds each read of an aggregate's record until <see cref="Release"/> is completed.
        /// </summary>
        private sealed class HeldEventsStore : IEventsStore<BaseGroupAliasEventData>
        {
            private readonly IEventsStore<BaseGroupAliasEventData> store;

            public HeldEventsStore(IEventsStore<BaseGroupAliasEventData> store) => this.store = store;

            public TaskCompletionSource<object> Release { get; } = new TaskCompletionSource<object>();

            public Task AddEventsAsync(IEnumerable<AggregateEvent<BaseGroupAliasEventData>> aggregateEvents, CancellationToken cancellationToken) => store.AddEventsAsync(aggregateEvents, cancellationToken);
            public Task<IEnumerable<AggregateEvent<BaseGroupAliasEventData>>> GetEventsAsync(string aggregateId, CancellationToken cancellationToken) => store.GetEventsAsync(aggregateId, cancellationToken);
            public Task<IEnumerable<AggregateEvent<BaseGroupAliasEventData>>> GetEventsSinceAsync(long globalEventId, CancellationToken cancellationToken) => store.GetEventsSinceAsync(globalEventId, cancellationToken);
            public void Dispose() => store.Dispose();

            public async Task<IEnumerable<AggregateEvent<BaseGroupAliasEventData>>> GetEventsSinceAsync(string aggregateId, long eventId, CancellationToken cancellationToken)
            {
                await Release.Task;
                return await store.GetEventsSinceAsync(aggregateId, eventId, cancellationToken);
            }
        }
    }
}
