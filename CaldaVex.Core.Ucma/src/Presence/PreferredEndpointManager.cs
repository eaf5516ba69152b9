/*
 * Tracks two kinds of local endpoint state. The first is whether this endpoint is the preferred
 * one: its ID is captured when the local endpoint is established, each received services category
 * is compared against it, and ActiveEndpointChanged is raised when the answer flips. The second is
 * machine presence: SetActive(false) starts an idle timer whose handler sets AvailableIdle and
 * starts an away timer that later sets Away, while SetActive(true) cancels both timers and sets
 * Available. Every transition, including those the timers fire, is enqueued on one buffer, and
 * lastInactiveRequestTimestamp serves as a token so that stale timer callbacks do nothing.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    internal sealed class PreferredEndpointManager : IPreferredEndpointManager, IDisposable
    {
        /// <summary>
        /// The endpoint resolver to use when retrieving the established local endpoint.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> endpointResolver;
        
        /// <summary>
        /// The local presence category observer to use when observing local presence changes.
        /// </summary>
        private readonly ILocalPresenceCategoryObserver localPresenceCategoryObserver;

        /// <summary>
        /// The category value aggregator to use when retrieving local models for consumption.
        /// </summary>
        private readonly ICategoryValueAggregator<ServicesCategoryValue> presenceCategoryAggregator;

        /// <summary>
        /// The local presence manager to use when updating the user's presence.
        /// </summary>
        private readonly ILocalPresenceManager localPresenceManager;

        /// <summary>
        /// The away state conversation handling strategy to use when directing a conversation in response to
        /// changes to the away state.
        /// </summary>
        private readonly IAwayStateConversationHandlingStrategy awayStateConversationHandlingStrategy;

        /// <summary>
        /// The timestamp provider to use when providing the current timestamp.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// The idle state transition delay.
        /// </summary>
        /// <remarks>
        /// This must always be less than or equal to <see cref="awayStateTransitionDelay"/>.
        /// </remarks>
        private readonly TimeSpan idleStateTransitionDelay;

        /// <summary>
        /// The away state transition delay.
        /// </summary>
        /// <remarks>
        /// This must always be greater than or equal to <see cref="idleStateTransitionDelay"/>.
        /// </remarks>
        private readonly TimeSpan awayStateTransitionDelay;

        /// <summary>
        /// The asynchronous operation buffer to use when enqueuing operations for machine state transitions.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer machineStateTransitionAsyncOperationBuffer;

        /// <summary>
        /// The scheduled task timer factory to use for creating scheduled task timers for handling endpoint
        /// activeness state transitions.
        /// </summary>
        private readonly IScheduledTaskTimerFactory scheduledTaskTimerFactory;

        /// <summary>
        /// The SIP endpoint ID for the established local endpoint.
        /// </summary>
        private string localEndpointId;

        /// <summary>
        /// Value indicating whether the local endpoint is considered active.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// The timestamp of the last request to set the endpoint as being in-active.
        /// </summary>
        private DateTimeOffset? lastInactiveRequestTimestamp;
          
        /// <summary>
        /// The timer used to schedule stopping the idle state due to inactivity.
        /// </summary>
        private IScheduledTaskTimer idleInactivityTimeoutScheduledTaskTimer;

        /// <summary>
        /// The timer used to schedule stopping the away state due to inactivity.
        /// </summary>
        private IScheduledTaskTimer awayInactivityTimeoutScheduledTaskTimer;

        /// <summary>
        /// Value indicating whether this object is disposed.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// The two delays are stored as given. The away timer is created only inside the idle
        /// handler, so the away delay is counted from when the idle stage was handled, not from the
        /// SetActive(false) call.
        /// </summary>
        public PreferredEndpointManager(
            IEndpointResolver<IWrappedLocalEndpoint> endpointResolver,
            ILocalPresenceCategoryObserver localPresenceCategoryObserver, 
            ICategoryValueAggregator<ServicesCategoryValue> presenceCategoryAggregator,
            ILocalPresenceManager localPresenceManager,
            IAwayStateConversationHandlingStrategy awayStateConversationHandlingStrategy,
            ITimestampProvider timestampProvider,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory,
            TimeSpan idleStateTransitionDelay,
            TimeSpan awayStateTransitionDelay)
        {
            AssertionHelper.NotNull(endpointResolver, "endpointResolver");
            AssertionHelper.NotNull(localPresenceCategoryObserver, "localPresenceCategoryObserver");
            AssertionHelper.NotNull(presenceCategoryAggregator, "presenceCategoryAggregator");
            AssertionHelper.NotNull(localPresenceManager, "localPresenceManager");
            AssertionHelper.NotNull(awayStateConversationHandlingStrategy, "awayStateConversationHandlingStrategy");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(scheduledTaskTimerFactory, "scheduledTaskTimerFactory");

            this.endpointResolver = endpointResolver;
            this.localPresenceCategoryObserver = localPresenceCategoryObserver;
            this.presenceCategoryAggregator = presenceCategoryAggregator;
            this.localPresenceManager = localPresenceManager;
            this.awayStateConversationHandlingStrategy = awayStateConversationHandlingStrategy;
            this.timestampProvider = timestampProvider;
            this.idleStateTransitionDelay = idleStateTransitionDelay;
            this.awayStateTransitionDelay = awayStateTransitionDelay;
            this.scheduledTaskTimerFactory = scheduledTaskTimerFactory;

            // A limit of 1 is passed to the buffer. SetActive and both timer callbacks enqueue
            // into this single instance instead of running transitions directly, so the timestamp
            // and timer fields are only changed by operations run through it.
            this.machineStateTransitionAsyncOperationBuffer = new MaxLimitAsyncOperationBuffer(1);
            // Null means no inactive request is pending. StartIdleInactivityTimeout sets the
            // value, and only DoSetEndpointAsActiveAsync clears it.
            this.lastInactiveRequestTimestamp = default(DateTimeOffset?);

            // Handlers are attached here and detached in Dispose. Until the endpoint is
            // established, localEndpointId stays null and isActive stays false.
            this.endpointResolver.EndpointEstablished += this.OnLocalEndpointEstablished;
            this.localPresenceCategoryObserver.LocalPresenceCategoriesReceived += this.OnLocalPresenceCategoriesReceived;
            this.isDisposed = false;
        }

        /// <summary>
        /// An event which is raised after the active endpoint has changed.
        /// </summary>
        public event EventHandler<ActiveEndpointChangedEventArgs> ActiveEndpointChanged;

        /// <summary>
        /// Returns as soon as the operation is enqueued. The EnqueueAsync task is not awaited, so
        /// the caller cannot wait for the transition to finish.
        /// </summary>
        public void SetActive(bool isEndpointActive)
        {
            this.AssertNotDisposed("Cannot set the endpoint active state as the endpoint manager has been disposed.");
            if (isEndpointActive)
            {
                Logger.Verbose("Handling request to set the endpoint active by enqueuing an asynchronous operation which performs the machine state transition.");
                // HandleReturn runs synchronously before the transition is enqueued, so the
                // conversation strategy is told about the return even if the Available state is
                // published later or fails.
                this.awayStateConversationHandlingStrategy.HandleReturn();
                this.machineStateTransitionAsyncOperationBuffer
                    .EnqueueAsync<object>(new WrappedActionAsyncOperation<object>(() => TaskHelper.ExecuteAsNonVoidOperationAsync(this.DoSetEndpointAsActiveAsync)));
                return;
            }

            // The inactive path makes no strategy call here; HandleAway is only called once the
            // away timer's handler runs.
            Logger.Verbose("Handling request to set the endpoint inactive by enqueuing an asynchronous operation for staring the idle inactivity timeout.");
            this.machineStateTransitionAsyncOperationBuffer
                .EnqueueAsync<object>(new WrappedActionAsyncOperation<object>(() => TaskHelper.ExecuteAsNonVoidOperationAsync(this.StartIdleInactivityTimeout)));
        }

        /// <summary>
        /// Releases any resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls return here, so the unsubscribes, cancellation and disposals run
            // once.
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;
            this.endpointResolver.EndpointEstablished -= this.OnLocalEndpointEstablished;
            this.localPresenceCategoryObserver.LocalPresenceCategoriesReceived -= this.OnLocalPresenceCategoriesReceived;

            // Queued transitions are cancelled on the buffer. Either timer may still be null if no
            // inactive request or idle stage was ever handled, hence the null-conditional calls
            // below.
            this.machineStateTransitionAsyncOperationBuffer.CancelAll(true);
            this.idleInactivityTimeoutScheduledTaskTimer?.Dispose();
            this.awayInactivityTimeoutScheduledTaskTimer?.Dispose();
        }

        private Task StartIdleInactivityTimeout()
        {
            // A repeated inactive request does not restart the countdown. Example:
            // SetActive(false) at T1 sets the token, and a second SetActive(false) at T2 returns
            // here, so the idle timer still counts from T1. Only SetActive(true) clears the token,
            // even after Away was reached, so further inactive requests do nothing until the
            // endpoint is set active again.
            if (this.lastInactiveRequestTimestamp.HasValue)
            {
                Logger.Verbose(
                    "Ignoring request to start the idle inactivity timeout operation as another request to set the endpoint inactive has already been created at '{0}'.",
                    this.lastInactiveRequestTimestamp.Value);
                return Task.CompletedTask;
            }

            var currentTimestamp = this.timestampProvider.GetDateTimeOffset();

            Logger.Verbose(
                "Setting timestamp of last request to set the endpoint inactive to '{0}'", 
                currentTimestamp);
            this.lastInactiveRequestTimestamp = currentTimestamp;

            Logger.Verbose(
                "Scheduling idle inactivity operation with a timeout of '{0}'.", 
                this.idleStateTransitionDelay);
            // A new timer is created for each accepted inactive request. Any earlier one was
            // disposed by DoSetEndpointAsActiveAsync when it cleared the token.
            this.idleInactivityTimeoutScheduledTaskTimer = this.scheduledTaskTimerFactory.CreateScheduledTaskTimer(
                new RegularSchedulingPolicy(this.idleStateTransitionDelay));
            // The timer callback does not set the state itself. It enqueues
            // OnIdleInactivityTimeoutAsync on the same buffer with currentTimestamp captured, so
            // the handler runs through the same path as SetActive requests and can check whether
            // its request is still current.
            this.idleInactivityTimeoutScheduledTaskTimer.SetTask(
                new SchedulableActionTask(
                   "Endpoint idle inactivity timeout handler.",
                    () => this.machineStateTransitionAsyncOperationBuffer
                        .EnqueueAsync<object>(new WrappedActionAsyncOperation<object>(() => TaskHelper.ExecuteAsNonVoidOperationAsync(this.OnIdleInactivityTimeoutAsync, currentTimestamp)))));
            this.idleInactivityTimeoutScheduledTaskTimer.Schedule();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Acts only if the token it carries is still the current one, then publishes AvailableIdle
        /// and, on success, starts the away stage.
        /// </summary>
        private async Task OnIdleInactivityTimeoutAsync(DateTimeOffset inactiveRequestTimestamp)
        {
            // Only handle the idle timeout if a request to set the endpoint inactive was not invalidated.
            if (!this.lastInactiveRequestTimestamp.HasValue)
            {
                // This happens when SetActive(true) cleared the token after this callback was set
                // up, for example when the callback was already queued as the timer was disposed.
                Logger.Verbose(
                    "Ignoring handling endpoint idle inactivity timeout for request which was made at '{0}' as there is no request currently being processed.",
                    inactiveRequestTimestamp);
                return;
            }

            // A different non-null token means an active request cleared this one and a later
            // inactive request set a new one. For example, a handler carrying T1 finds T2 and
            // returns without touching the presence state.
            if (this.lastInactiveRequestTimestamp.Value != inactiveRequestTimestamp)
            {
                Logger.Verbose(
                    "Ignoring handling endpoint idle inactivity timeout for request which was made at '{0}' as another request to set the endpoint inactive has been created at '{1}'.",
                    inactiveRequestTimestamp,
                    this.lastInactiveRequestTimestamp);
                return;
            }

            // Set the endpoint presence to idle.
            var endpointPresenceState = PresenceState.AvailableIdle;
            Logger.Verbose(
                "Setting endpoint presence state to '{0}'.",
                endpointPresenceState);

            // Don't schedule the tasks for away inactivity as the endpoint machine presence could not be set.
            if (!await this.SafeSetMachineStateAsync(endpointPresenceState))
            {
                // The token stays set, so no away timer exists and further inactive requests are
                // ignored until SetActive(true) arrives.
                Logger.Verbose(
                    "Skipping scheduling away inactivity timeout operation due to a failed attempt to set the endpoint presence state to '{0}'.",
                    endpointPresenceState);
                return;
            }

            // Start a timer to manage when the away inactivity occurs.
            Logger.Verbose(
                "Handling idle timeout by scheduling away inactivity operation with a timeout of '{0}'.",
                this.awayStateTransitionDelay);
            // The away timer carries the original inactiveRequestTimestamp, not a new one, so a
            // single SetActive(true) invalidates both stages. With delays of 5 and 10 minutes,
            // Away is reached no earlier than 15 minutes after SetActive(false).
            this.awayInactivityTimeoutScheduledTaskTimer = this.scheduledTaskTimerFactory.CreateScheduledTaskTimer(
                new RegularSchedulingPolicy(this.awayStateTransitionDelay));
            this.awayInactivityTimeoutScheduledTaskTimer.SetTask(
                new SchedulableActionTask(
                    "Endpoint away inactivity timeout handler.",
                    () => this.machineStateTransitionAsyncOperationBuffer
                        .EnqueueAsync<object>(new WrappedActionAsyncOperation<object>(() => TaskHelper.ExecuteAsNonVoidOperationAsync(this.OnAwayInactivityTimeoutAsync, inactiveRequestTimestamp)))));
            this.awayInactivityTimeoutScheduledTaskTimer.Schedule();
        }

        /// <summary>
        /// This is the second stage, and it uses the same token checks as the idle handler.
        /// </summary>
        private async Task OnAwayInactivityTimeoutAsync(DateTimeOffset inactiveRequestTimestamp)
        {
            // Only handle the away timeout if a request to set the endpoint inactive was not invalidated.
            if (!this.lastInactiveRequestTimestamp.HasValue)
            {
                Logger.Verbose(
                    "Ignoring handling endpoint away inactivity timeout for request which was made at '{0}' as there is no request currently being processed.",
                    inactiveRequestTimestamp);
                return;
            }

            if (this.lastInactiveRequestTimestamp.Value != inactiveRequestTimestamp)
            {
                Logger.Verbose(
                    "Ignoring handling endpoint away inactivity timeout for request which was made at '{0}' as another request to set the endpoint inactive has been created at '{1}'.",
                    inactiveRequestTimestamp,
                    this.lastInactiveRequestTimestamp);
                return;
            }

            // HandleAway is called before the Away state is published, and it is called whether or
            // not publishing succeeds.
            this.awayStateConversationHandlingStrategy.HandleAway();

            // Go away
            var endpointPresenceState = PresenceState.Away;
            Logger.Verbose(
                "Handling away inactivity timeout by setting the endpoint presence state to '{0}'.",
                endpointPresenceState);

            // On failure only a log entry is written. The token remains set, so the endpoint stays
            // idle until SetActive(true).
            if (!await this.SafeSetMachineStateAsync(endpointPresenceState))
            {
                Logger.Verbose(
                    "Failed to set the endpoint presence state to '{0}'.",
                    endpointPresenceState);
            }
        }

        /// <summary>
        /// Disposes both timers first so no new callbacks fire, then clears the token so callbacks
        /// already queued on the buffer find no pending request and return. Available is published
        /// on every active request, even when no inactive stage had been reached.
        /// </summary>
        private async Task DoSetEndpointAsActiveAsync()
        {
            Logger.Verbose("Handling request to set the endpoint active by cancelling any previously scheduled tasks for detecting endpoint inactivity.");
            this.idleInactivityTimeoutScheduledTaskTimer?.Dispose();
            this.awayInactivityTimeoutScheduledTaskTimer?.Dispose();

            Logger.Verbose("Handling request to set the endpoint active by clearing the timestamp of the last request to set the endpoint inactive.");
            this.lastInactiveRequestTimestamp = null;

            var endpointPresenceState = PresenceState.Available;
            Logger.Verbose(
                "Handling request to set the endpoint active by setting the endpoint presence state to '{0}'.",
                endpointPresenceState);

            if (!await this.SafeSetMachineStateAsync(endpointPresenceState))
            {
                Logger.Verbose(
                    "Failed to set the endpoint presence state to '{0}'.",
                    endpointPresenceState);
            }
        }

        /// <summary>
        /// Reads the endpoint from the resolver's Dependency rather than from the event arguments.
        /// </summary>
        private void OnLocalEndpointEstablished(object sender, EventArgs eventArgs)
        {
            var localEndpoint = this.endpointResolver.Dependency;
            var localSipEndpoint = localEndpoint.InnerEndpoint as IWrappedSipEndpoint;
            // If the inner endpoint is not a SIP endpoint, the ID and isActive are left as they
            // were, so later services categories are compared against the earlier ID or against
            // null.
            if (localSipEndpoint == null)
            {
                Logger.Error(
                    "Failed to initialize preferred endpoint manager from established local endpoint as the inner endpoint is not a SIP endpoint: '{0}'.",
                    localEndpoint.InnerEndpoint);
                return;
            }

            // Get the endpoint ID from the local endpoint and consider the local endpoint active.
            this.localEndpointId = localSipEndpoint.UuId;
            // A newly established endpoint is taken to be the active one until a services category
            // names a different preferred endpoint.
            this.isActive = true;
            Logger.Verbose(
                "Handling establishment of local endpoint by considering this endpoint active with ID '{0}'.",
                this.localEndpointId);
        }

        private void OnLocalPresenceCategoriesReceived(
            object sender, 
            PresenceCategoriesReceivedEventArgs presenceCategoriesReceivedEventArgs)
        {
            this.ProcessLocalOwnerPresenceCategories(presenceCategoriesReceivedEventArgs.Categories);
        }

        /// <summary>
        /// Reads only the first category named services, compared case-insensitively, and only the
        /// first value the aggregator returns for it. A missing category or value leaves the state
        /// unchanged.
        /// </summary>
        private void ProcessLocalOwnerPresenceCategories(IEnumerable<IWrappedPresenceCategoryWithMetadata> categories)
        {
            var servicesCategory = categories.FirstOrDefault(c => string.Equals(c.Name, "services", StringComparison.OrdinalIgnoreCase));
            if (servicesCategory == null)
            {
                // Nothing more to do if there are no services categories.
                return;
            }

            // Convert the services categories to models.
            Logger.Verbose(
                "Handling receipt of services category in local notification by parsing for preferred endpoint ID '{0}'.",
                this.localEndpointId);
            var serviceCategoryValue = this.presenceCategoryAggregator.Read(servicesCategory.ToEnumerable()).FirstOrDefault();
            if (serviceCategoryValue == null)
            {
                return;
            }

            // See if the local endpoint is the preferred endpoint.
            var isPrefererred = string.Equals(serviceCategoryValue.PreferredEndpointId, this.localEndpointId, StringComparison.Ordinal);
            // The event is raised only on a change. Example: isActive is true and the preferred ID
            // equals the local ID, so nothing happens; if a later category names another ID, the
            // match is false, the state goes from Active to Candidate and the event is raised.
            // Before establishment localEndpointId is null, so only a null preferred ID would
            // count as a match.
            if (isPrefererred == isActive)
            {
                Logger.Verbose(
                    "Ignoring receipt of services category with endpoint '{0}' as preferred endpoint as the local endpoint '{1}' is already considered {2}.",
                    serviceCategoryValue.PreferredEndpointId,
                    this.localEndpointId,
                    isPrefererred ? "active" : "inactive");
                return;
            }

            var oldState = this.isActive ? EndpointState.Active : EndpointState.Candidate;
            var newState = isPrefererred ? EndpointState.Active : EndpointState.Candidate;

            // The flag is updated before the event is raised, so the next category is compared
            // against the new state.
            this.isActive = isPrefererred;
            Logger.Verbose(
                "Handling receipt of services category with change in preferred endpoint to '{0}' by considering the local endpoint '{1}' as {2} and raising state changed event from '{3}' to '{4}'.",
                serviceCategoryValue.PreferredEndpointId,
                this.localEndpointId,
                isPrefererred ? "active" : "inactive",
                oldState,
                newState);

            EventUtilities.SafeRaise(
                this,
                ref this.ActiveEndpointChanged,
                new ActiveEndpointChangedEventArgs(newState, oldState));
        }

        /// <summary>
        /// Logs the three listed exception types and turns them into a false result, so callers can
        /// end the idle-to-away chain without faulting the buffered operation. Any other exception
        /// type still propagates to the caller.
        /// </summary>
        private async Task<bool> SafeSetMachineStateAsync(PresenceState machineState)
        {
            var isSuccessful = false;
            try
            {
                await this.localPresenceManager.SetMachineStateAsync(machineState);
                isSuccessful = true;
            }
            catch (PresencePublishSubscribeException exception)
            {
                Logger.Error(
                    "Could not set machine state to '{0}' as the presence publication failed. See the exception for details.",
                    exception,
                    machineState);
            }
            catch (ObjectDisposedException exception)
            {
                Logger.Error(
                    "Could not set machine state to '{0}' as the local presence manager has been disposed.",
                    exception,
                    machineState);                
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error(
                    "Could not set machine state to '{0}' as the operation is invalid. See the exception for details.",
                    exception,
                    machineState);                                   
            }

            return isSuccessful;
        }

        /// <summary>
        /// Only SetActive calls this. The event handlers need no such check because Dispose
        /// detaches them.
        /// </summary>
        private void AssertNotDisposed(string message)
        {
            AssertionHelper.NotNull(message, "message");
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("Preferred Endpoint Manager", message);
            }
        }
    }
}
