using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Ucma.Preferences;
using CaldaVex.Core.Ucma.Preferences.Groups;
using CaldaVex.Core.Ucma.Preferences.Invitations;
using CaldaVex.Core.Ucma.Presence;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// The cache of the local user's room invitation categories, fed by the local presence
    /// category notifications and written through the local owner presence.
    /// </summary>
    public class PresenceCategoryCacheTests
    {
        private sealed class FakeObserver : ILocalPresenceCategoryObserver
        {
            public event EventHandler<PresenceCategoriesReceivedEventArgs> LocalPresenceCategoriesReceived;

            public void Notify(params IWrappedPresenceCategoryWithMetadata[] categories) =>
                LocalPresenceCategoriesReceived?.Invoke(this, new PresenceCategoriesReceivedEventArgs(categories));

            public void Dispose()
            {
            }
        }

        private readonly FakeObserver observer = new FakeObserver();
        private readonly FakeLocalEndpoint endpoint = new FakeLocalEndpoint();
        private readonly PresenceCategoryCache<IGroupInvitationSetting> cache;
        private readonly PropertyListSerializer serializer = new PropertyListSerializer();

        public PresenceCategoryCacheTests()
        {
            var resolver = new LocalEndpointResolver<IWrappedLocalEndpoint> { Endpoint = endpoint };
            resolver.NotifyEndpointEstablished();
            cache = new PresenceCategoryCache<IGroupInvitationSetting>(resolver, observer, "roomInvitation", 1,
                new GroupInvitationPresenceCategoryParser(serializer),
                new GroupInvitationPresenceCategoryFactory(serializer, new FakePresenceCategoryFactory()));
        }

        private IWrappedPresenceCategoryWithMetadata Invitation(long instanceId, int lastId, string name = "roomInvitation", int containerId = 1)
        {
            var category = new GroupInvitationPresenceCategoryFactory(serializer, new FakePresenceCategoryFactory())
                .CreatePresenceCategory(new GroupInvitationSetting(instanceId, 1, DateTime.UtcNow, lastId, 1, "pool.example.test"));
            return new FakePresenceCategory(name, instanceId, containerId, category.CreateInnerDataXml());
        }

        [Fact]
        public void FirstNotificationInitializesAndLaterOnesRaiseTheDifference()
        {
            observer.Notify(Invitation(7, 3), Invitation(8, 1, "state"), Invitation(9, 1, containerId: 2));
            Assert.True(cache.InitializationTask.IsCompleted);
            Assert.Equal(new long[] { 7 }, cache.Values.Keys.ToArray());

            PresenceCategoryCacheContentsChangedEventArgs<IGroupInvitationSetting> change = null;
            cache.CacheChanged += (sender, args) => change = args;
            observer.Notify(Invitation(7, 5), Invitation(10, 2));

            Assert.Equal(10, change.Added.Single().InstanceId);
            Assert.Equal(5, change.Updated.Single().LastId);
            Assert.Empty(change.Removed);
        }

        [Fact]
        public void SingleEmptyInstanceClearsTheCache()
        {
            observer.Notify(Invitation(7, 3));
            Assert.True(cache.InitializationTask.IsCompleted);
            PresenceCategoryCacheContentsChangedEventArgs<IGroupInvitationSetting> change = null;
            cache.CacheChanged += (sender, args) => change = args;

            observer.Notify(new FakePresenceCategory("roomInvitation", 7, 1, string.Empty));

            Assert.Empty(cache.Values);
            Assert.Equal(7, change.Removed.Single().InstanceId);
        }

        [Fact]
        public async Task WritesGoThroughTheOwnerPresenceOnlyOnceInitialized()
        {
            var setting = new GroupInvitationSetting(11, 1, DateTime.UtcNow, 4, 1, "pool.example.test");
            await Assert.ThrowsAsync<InvalidOperationException>(() => cache.AddOrUpdateCategoryInstancesAsync(new[] { setting }));

            observer.Notify();
            Assert.True(cache.InitializationTask.IsCompleted);
            await cache.AddOrUpdateCategoryInstancesAsync(new[] { setting });
            await cache.RemoveCategoryInstancesAsync(new[] { setting });

            Assert.Equal("roomInvitation", endpoint.OwnerPresence.Published.Single().Name);
            Assert.Equal(11, endpoint.OwnerPresence.Deleted.Single().InstanceId);
        }

        [Fact]
        public void OfTwoSettingsOfOneRoomTheLaterPublishedIsPreferred()
        {
            const string room = "ma-chan://pool.example.test/2b3b5e0c-0d3f-4f54-9b62-6a3c6f0c9b11";
            var older = new GroupSetting(7, 1, new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc), room, "General", 1, "pool", "sip:pool@example.test");
            var newer = new GroupSetting(8, 1, new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc), room, "General", 2, "pool", "sip:pool@example.test");
            var policy = new GroupSettingPresenceCategorySettingCachePolicy();

            Assert.Same(newer, policy.SelectPreferredCategory(newer, older));
            Assert.Same(newer, policy.SelectPreferredCategory(older, newer));
        }
    }
}
