namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    /// <summary>
    /// An ICE servers token refresher that uses UCMA to establish a connection against an Edge Server and obtain the
    /// relevant token.
    /// </summary>
    internal sealed class IceServersTokenRefresher : IIceServersTokenRefresher
    {
        /// <summary>
        /// How often to check at a rate fraction by which to refresh the token against the token duration. For example,
        /// a value of two would mean the expiry time of the token is checked at half its duration interval.
        /// </summary>
        /// <remarks>
        /// Refreshing should not be too aggressive.
        /// </remarks>
        private const int RefreshRate = 2;

        /// <summary>
        /// The endpoint resolver for the local endpoint on the topology.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;

        /// <summary>
        /// The ICE servers token factory for extracting ICE servers token data from the local endpoint.
        /// </summary>
        private readonly IIceServersTokenFactory iceServersTokenFactory;

        /// <summary>
        /// The scheduler to use with scheduling refreshes of the ICE servers tokens.
        /// </summary>
        private readonly ISchedulerService schedulerService;

        /// <summary>
        /// The <see cref="CancellationTokenSource"/> for controlling token refresh scheduling.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Flag tracking the disposal state of this instance.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(IceServersTokenRefresher));

        /// <summary>
        /// Initializes a new instance of the <see cref="IceServersTokenRefresher"/> class.
        /// </summary>
        /// <param name="localEndpointResolver">The endpoint resolver for the local endpoint.</param>
        /// <param name="iceServersTokenFactory">The factory for creating ICE servers tokens from media relay tokens.</param>
        /// <param name="schedulerService">The scheduler to use for scheduling token refresh operations.</param>
        public IceServersTokenRefresher(
            IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
            IIceServersTokenFactory iceServersTokenFactory,
            ISchedulerService schedulerService)
        {
            AssertionHelper.NotNull(localEndpointResolver, nameof(localEndpointResolver));
            AssertionHelper.NotNull(iceServersTokenFactory, nameof(iceServersTokenFactory));
            AssertionHelper.NotNull(schedulerService, nameof(schedulerService));

            this.localEndpointResolver = localEndpointResolver;
            this.iceServersTokenFactory = iceServersTokenFactory;
            this.schedulerService = schedulerService;
            this.cancellationTokenSource = new CancellationTokenSource();

            // Listen to local endpoint establishment to eagerly attempt to refresh ICE tokens
            this.localEndpointResolver.EndpointEstablished += this.OnEndpointEstablished;
        }

        /// <inheritdoc/>
        public event EventHandler<IceServersConfigurationChangedEventArgs>? IceServersTokenRefreshed;

        /// <inheritdoc/>
        public IceServersToken? IceServersToken { get; private set; }

        /// <inheritdoc/>
        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            // Unsubscribing before cancelling stops a late establishment event from fetching a
            // token and scheduling a new refresh after disposal.
            this.localEndpointResolver.EndpointEstablished -= this.OnEndpointEstablished;
            // Cancelling the token source drops any pending scheduled refresh, which ends the
            // refresh chain because each refresh only schedules the next one.
            this.cancellationTokenSource.CancelAndDispose();
        }

        /// <summary>
        /// Async void because it is an event handler; exceptions other than those caught in
        /// GetFreshIceServersTokenAsync are not observed by the raiser.
        /// </summary>
        private async void OnEndpointEstablished(object? sender, EventArgs eventArgs)
        {
            Logger.Verbose("Handling local endpoint establishment by fetching ICE servers token.");

            var fetchedToken = await this.GetFreshIceServersTokenAsync();
            // A null token here means the endpoint was not established, returned no media relay
            // token, or threw a handled error.
            var tokenUpdated = this.TryUpdateIceServersToken(fetchedToken);
            if (!tokenUpdated)
            {
                // Without an initial token there is no duration to derive an interval from, so
                // periodic refresh is never started.
                Logger.Warn("Abandoing fetching ICE servers token from local endpoint as no token could be obtained. " +
                    "Periodic refresh will not be attempted. This is likely due to no configured Edge Server in " +
                    "the local topology.");
                return;
            }

            // Scheduling only after a successful update keeps the IceServersToken non-null for
            // ScheduleTokenRefresh.
            this.ScheduleTokenRefresh();
            Logger.Info("Scheduled ICE servers token refresh after successful initial fetch of ICE servers token.");
        }

        /// <summary>
        /// Each run schedules exactly one follow-up, so refreshes form a chain rather than
        /// overlapping timers.
        /// </summary>
        private async void RefreshIceServersToken()
        {
            var fetchedToken = await this.GetFreshIceServersTokenAsync();

            // A failed fetch keeps the previous token; the next refresh is still scheduled from
            // the previous token's duration.
            this.TryUpdateIceServersToken(fetchedToken);
            // Called regardless of the update result; a non-null token always exists here because
            // the chain only starts after a successful first fetch.
            this.ScheduleTokenRefresh();
        }

        private async Task<IceServersToken?> GetFreshIceServersTokenAsync()
        {
            // The dependency is read on every call so a replaced or torn-down endpoint is seen at
            // refresh time.
            var localEndpoint = this.localEndpointResolver.Dependency;

            // Local endpoint no longer available so skip refreshing and leave as is
            if (localEndpoint.State != WrappedLocalEndpointState.Established)
            {
                Logger.Verbose(
                    "Could not obtain ICE servers token as the local endpoint is in the '{0}' state.",
                    localEndpoint.State);
                return null;
            }

            try
            {
                var wrappedMediaRelayToken = await localEndpoint.GetMediaRelayTokenAsync();
                if (wrappedMediaRelayToken == null)
                {
                    Logger.Verbose(
                        "Could not obtain ICE servers token as the local endpoint obtained no media relay token.");
                    return null;
                }

                Logger.Verbose(
                    "Handling fetch of media relay token '{0}' from local endpoint by extracting ICE servers token.",
                    wrappedMediaRelayToken);
                // The factory can throw ArgumentException for a malformed relay token, caught
                // below.
                return this.iceServersTokenFactory.CreateIceServersToken(wrappedMediaRelayToken);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Logger.Error(
                    "Failed to retrieve a media relay token from the local endpoint as the endpoint was in an " +
                    "invalid state. See the exception for details.",
                    invalidOperationException);
            }
            catch (ArgumentException argumentException)
            {
                Logger.Error(
                    "Failed to retrieve a media relay token from the local endpoint as the resulting token was " +
                    "malformed. See the exception for details.",
                    argumentException);
            }

            // Reached only after one of the handled exceptions; other exception types propagate to
            // the async void caller.
            return null;
        }

        /// <summary>
        /// Attempts to update the stored ICE servers token with the new value.
        /// </summary>
        /// <param name="newToken">The new token. May be <c>null</c>.</param>
        /// <returns>Flag indicating whether the token was updated.</returns>
        private bool TryUpdateIceServersToken(IceServersToken? newToken)
        {
            // Null never overwrites a stored token, so a transient failure does not lose the last
            // good token.
            if (newToken == null)
            {
                return false;
            }

            var oldToken = this.IceServersToken;
            this.IceServersToken = newToken;
            Logger.Info(
                "The ICE servers token has been refreshed from '{0}' to '{1}'.",
                oldToken?.ToString() ?? "<none>",
                this.IceServersToken);
            // Subscribers are notified on every successful fetch, even when the new token equals
            // the old one.
            this.IceServersTokenRefreshed.SafeRaise(
                this,
                new IceServersConfigurationChangedEventArgs(this.IceServersToken));

            return true;
        }

        private void ScheduleTokenRefresh()
        {
            // Interval is the token duration divided by RefreshRate; for example a 480 minute
            // token is rechecked every 240 minutes. A zero duration gives a zero interval and
            // immediate, repeated refreshes.
            var timeBetweenCheck = new TimeSpan(this.IceServersToken!.Duration.Ticks / RefreshRate);

            Logger.Verbose(
                "Scheduling refreshing of ICE servers token with a duration of '{0}' at an interval of '{1}'.",
                this.IceServersToken,
                timeBetweenCheck);
            // The cancellation token lets Dispose cancel this pending refresh.
            try
            {
                this.schedulerService.Schedule(
                    timeBetweenCheck,
                    _ => this.RefreshIceServersToken(),
                    null,
                    this.cancellationTokenSource.Token);
            }
            catch (ObjectDisposedException)
            {
                // Disposed while the token fetch was in flight; no further refresh is scheduled.
                Logger.Verbose("Skipping scheduling of ICE servers token refresh as the refresher has been disposed.");
            }
        }
    }
}
