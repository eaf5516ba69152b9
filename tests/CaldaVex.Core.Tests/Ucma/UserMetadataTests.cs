using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Presence;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// Fetching user metadata through a presence query, with the metadata that the augmenter
    /// claims completed from the directory.
    /// </summary>
    public class UserMetadataTests
    {
        private sealed class FakeQuery : IUserMetadataQueryStrategy
        {
            public Task QueryUserMetadataAsync(IEnumerable<string> userIds, IProgress<IEnumerable<UserMetadataQueryResult>> progressHandler)
            {
                progressHandler.Report(userIds.Select(id => new UserMetadataQueryResult(id, RemoteUserStatus.Internal, new IUserMetadata[] { new DisplayNameMetadata("Ann") })).ToList());
                return Task.CompletedTask;
            }
        }

        private sealed class FakeAugmenter : IUserMetadataAugmenter
        {
            public Func<IEnumerable<IUserMetadata>, Task<IEnumerable<IUserMetadata>>> Augment;

            public Task<IEnumerable<IUserMetadata>> AugmentUserMetadataAsync(IEnumerable<IUserMetadata> userMetadata, string userId) => Augment(userMetadata);

            public IEnumerable<IUserMetadata> GetAugmentableMetadata(IEnumerable<IUserMetadata> userMetadata) => userMetadata.ToList();
        }

        private sealed class FakeMerger : IUserMetadataMerger
        {
            public IEnumerable<IUserMetadata> MergeMetadata(IEnumerable<IUserMetadata> originalMetadata, IEnumerable<IUserMetadata> updatedMetadata) => originalMetadata.Concat(updatedMetadata).ToList();
        }

        private sealed class NoExternalUsers : IExternalUserMetadataProvider
        {
            public Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetExternalUserMetadataAsync(IEnumerable<string> externalUserIds, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progress) => throw new NotSupportedException();

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// The presence server, which names each subscribed user by the normalized ID it was subscribed with.
        /// </summary>
        private sealed class FakeSubscriptions : IPresenceSubscriptionManager
        {
            public event EventHandler<RemoteUserMetadataReceivedEventArgs> UserMetadataReceived;
            public event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;
            public event EventHandler<UserSubscriptionStateChangedEventArgs> UserSubscriptionStateChanged;

            public Task SubscribeAsync(IEnumerable<string> userIds, SubscriptionMode subscriptionMode)
            {
                foreach (string userId in userIds.ToList())
                {
                    UserMetadataReceived?.Invoke(this, new RemoteUserMetadataReceivedEventArgs(new UserMetadataUpdate(userId, new IUserMetadata[] { new DisplayNameMetadata("Ann") }), RemoteUserStatus.External));
                }

                return Task.CompletedTask;
            }

            public Task UnsubscribeAsync(IEnumerable<string> userIds) => Task.CompletedTask;

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// The presence server delivering two users' metadata on two threads, the second while the first is still being read.
        /// </summary>
        private sealed class OverlappingSubscriptions : IPresenceSubscriptionManager
        {
            public event EventHandler<RemoteUserMetadataReceivedEventArgs> UserMetadataReceived;
            public event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;
            public event EventHandler<UserSubscriptionStateChangedEventArgs> UserSubscriptionStateChanged;

            public Task SubscribeAsync(IEnumerable<string> userIds, SubscriptionMode subscriptionMode)
            {
                var ids = userIds.ToList();
                var reading = new ManualResetEventSlim();
                Task.Run(() => UserMetadataReceived?.Invoke(this, new RemoteUserMetadataReceivedEventArgs(new SlowUpdate(ids[0], reading), RemoteUserStatus.External)));
                reading.Wait();
                UserMetadataReceived?.Invoke(this, new RemoteUserMetadataReceivedEventArgs(new UserMetadataUpdate(ids[1], new IUserMetadata[] { new DisplayNameMetadata("Bob") }), RemoteUserStatus.External));
                return Task.CompletedTask;
            }

            public Task UnsubscribeAsync(IEnumerable<string> userIds) => Task.CompletedTask;

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// An update whose metadata takes a while to read, saying when the reading starts.
        /// </summary>
        private sealed class SlowUpdate : IUserMetadataUpdate
        {
            private readonly ManualResetEventSlim reading;

            public SlowUpdate(string userId, ManualResetEventSlim reading)
            {
                UserId = userId;
                this.reading = reading;
            }

            public string UserId { get; }

            public IEnumerable<IUserMetadata> Metadata
            {
                get
                {
                    reading.Set();
                    Thread.Sleep(300);
                    return new IUserMetadata[] { new DisplayNameMetadata("Ann") };
                }
            }
        }

        [Fact]
        public async Task MetadataAugmentedAfterAPauseIsInTheResult()
        {
            var augmenter = new FakeAugmenter { Augment = async metadata => { await Task.Delay(100); return metadata; } };
            var operation = new GetUserMetadataAsyncOperation(new[] { "sip:ann@example.test" }, new FakeQuery(), new NoExternalUsers(), new FakeMerger(), augmenter, null);

            var result = await operation.ProcessAsync();

            Assert.Equal("Ann", result.Values["sip:ann@example.test"].Metadata.OfType<DisplayNameMetadata>().Single().DisplayName);
        }

        [Fact]
        public async Task ExternalUserMetadataForAnIdInAnotherCaseCompletesTheOperation()
        {
            var operation = new GetExternalUsersMetadataAsyncOperation(new FakeSubscriptions(), new[] { "sip:Ann@Example.test" }, null);

            var task = operation.ProcessAsync();

            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            Assert.Equal("Ann", (await task).Values["sip:ann@example.test"].Metadata.OfType<DisplayNameMetadata>().Single().DisplayName);
        }

        [Fact]
        public async Task ExternalUserMetadataForAnInvalidIdGivenTwiceEndsWithItsError()
        {
            var operation = new GetExternalUsersMetadataAsyncOperation(new FakeSubscriptions(), new[] { "not an id", "not an id" }, null);

            var task = operation.ProcessAsync();

            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            Assert.IsType<GetUserMetadataException>((await task).Errors["not an id"]);
        }

        [Fact]
        public async Task ExternalUserMetadataArrivingTogetherForTwoUsersIsAllInTheResult()
        {
            var operation = new GetExternalUsersMetadataAsyncOperation(new OverlappingSubscriptions(), new[] { "sip:ann@example.test", "sip:bob@example.test" }, null);

            var result = await operation.ProcessAsync();

            Assert.Equal(new[] { "sip:ann@example.test", "sip:bob@example.test" }, result.Values.Keys.OrderBy(id => id));
        }

        [Fact]
        public async Task AFailedAugmentationEndsTheOperation()
        {
            var augmenter = new FakeAugmenter { Augment = metadata => Task.FromException<IEnumerable<IUserMetadata>>(new InvalidCastException()) };
            var operation = new AugmentUserMetadataAsyncOperation(augmenter, new EventReceivalProvider<IUserMetadataUpdate>(), new IUserMetadata[] { new DisplayNameMetadata("Ann") }, "sip:ann@example.test");

            Task<bool> task = operation.ProcessAsync();

            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            Assert.False(await task);
        }
    }
}
