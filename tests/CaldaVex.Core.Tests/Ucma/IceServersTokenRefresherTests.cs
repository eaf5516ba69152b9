using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using Xunit;

namespace CaldaVex.Core.Tests.Ucma
{
    /// <summary>
    /// The ICE servers token that a session fetches from the Edge Server once its endpoint is
    /// established, and refreshes from then on.
    /// </summary>
    public class IceServersTokenRefresherTests
    {
        private sealed class TokenFactory : IIceServersTokenFactory
        {
            public IceServersToken CreateIceServersToken(WrappedMediaRelayToken mediaRelayToken) =>
                new IceServersToken(mediaRelayToken.UserName, mediaRelayToken.Password, TimeSpan.FromMinutes(mediaRelayToken.Duration), Enumerable.Empty<IceServerDetails>());
        }

        private sealed class FakeScheduler : ISchedulerService
        {
            public int Scheduled { get; private set; }

            public Task ScheduleAsync(Action<object> action, object state = null) => throw new NotSupportedException();

            public Task<TResult> ScheduleAsync<TResult>(Func<object, TResult> function, object state = null) => throw new NotSupportedException();

            public void Schedule(TimeSpan delay, Action<object> action, object state, CancellationToken cancellationToken) => Scheduled++;
        }

        [Fact]
        public void DisposingWhileTheTokenIsFetchedSchedulesNoRefresh()
        {
            var relayToken = new TaskCompletionSource<WrappedMediaRelayToken>();
            var resolver = new LocalEndpointResolver<IWrappedLocalEndpoint> { Endpoint = new FakeLocalEndpoint { MediaRelayToken = () => relayToken.Task } };
            var scheduler = new FakeScheduler();
            var refresher = new IceServersTokenRefresher(resolver, new TokenFactory(), scheduler);
            resolver.NotifyEndpointEstablished();

            refresher.Dispose();
            relayToken.SetResult(new WrappedMediaRelayToken("user", "secret", 480, Enumerable.Empty<WrappedMediaRelay>()));

            Assert.Equal(0, scheduler.Scheduled);
        }
    }
}
