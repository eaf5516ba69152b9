namespace CaldaVex.Core.Collaboration.EventSourcing
{
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a base implementation of an event aggregate with support for event fast-forwarding,
    /// command handling, state integration and event publishing.
    /// </summary>
    /// <typeparam name="TAggregateEventData">
    /// The type that represents the domain event data that is stored to the <see cref="IEventsStore{TAggregateEventData}"/>.
    /// </typeparam>
    /// <typeparam name="TState">
    /// The type that represents the local aggregate domain model state which keeps track of the committed domain state.
    /// </typeparam>
    /// <typeparam name="TDomainViolationReason">
    /// The type that represents a constraint violation on the domain event aggregate.
    /// </typeparam>
    internal abstract class AbstractAggregate<TAggregateEventData, TState, TDomainViolationReason> : IAggregate, ICommandHandler
        where TAggregateEventData : class
        where TState : class
    {
        private readonly IEventsStore<TAggregateEventData> eventsStore;
        private readonly IReducer<TAggregateEventData, TState> reducer;
        private readonly ICommandPolicy<TAggregateEventData, TState> commandPolicy;
        private readonly IActionRetryProvider actionRetryProvider;
        private readonly IScheduledTaskTimer scheduledTaskTimer;
        private readonly IEventSource<TAggregateEventData> eventSource;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        /// <summary>
        /// Completed once, by the initialization task, either with a result or with an exception;
        /// commands and state reads await this task, so a failed initialization makes every later
        /// command fail with the same exception.
        /// </summary>
        private readonly TaskCompletionSource<object> initializationTaskCompletionSource =
            new TaskCompletionSource<object>();

        /// <summary>
        /// Set only once, so a second caller of EnsureInitializedAsync never subscribes again or
        /// schedules another initialization task; it awaits the one already running.
        /// </summary>
        private readonly ConcurrentFlag isInitializingFlag = new ConcurrentFlag();

        /// <summary>
        /// The committed state, as indicated by the <see cref="EventId"/> property. Note that this is not completely synced
        /// with remote events until the events are fetched, and subsequently integrated.
        /// </summary>
        private TState committedState;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractAggregate{TAggregateEventData, TState, TDomainViolationReason}"/> class.
        /// </summary>
        /// <param name="id">
        /// The ID of the event sourcing aggregate.
        /// </param>
        /// <param name="eventsStore">
        /// An instance of <see cref="IEventsStore{TAggregateEventData}"/>.
        /// </param>
        /// <param name="reducer">
        /// An instance of <see cref="IReducer{TAggregateEventData,TState}"/> to integrate the events of type
        /// <typeparamref name="TAggregateEventData"/> into the aggregate model.
        /// </param>
        /// <param name="commandPolicy">
        /// An instance of <see cref="ICommandPolicy{TAggregateEventData,TState}"/> to generate new events to be stored in the store and shared first locally and
        /// then remotely with other system subscribers.
        /// </param>
        /// <param name="eventSource">
        /// An instance of <see cref="IEventSource{TAggregateEventData}"/>.
        /// </param>
        /// <param name="actionRetryProvider">
        /// An instance of <see cref="IActionRetryProvider"/> used to handle retrying failed operations.
        /// </param>
        /// <param name="scheduledTaskTimer">
        /// An instance of <see cref="IScheduledTaskTimer"/> that can be used to provision scheduled tasks.
        /// </param>
        /// <param name="asyncOperationBuffer">
        /// An instance of <see cref="ISimpleAsyncOperationBuffer"/> that can be used to manage synchronization of async operations.
        /// </param>
        protected AbstractAggregate(
            string id,
            IEventsStore<TAggregateEventData> eventsStore,
            IReducer<TAggregateEventData, TState> reducer,
            ICommandPolicy<TAggregateEventData, TState> commandPolicy,
            IEventSource<TAggregateEventData> eventSource,
            IActionRetryProvider actionRetryProvider,
            IScheduledTaskTimer scheduledTaskTimer,
            ISimpleAsyncOperationBuffer asyncOperationBuffer)
        {
            AssertionHelper.NotNullOrEmpty(id, "id");
            AssertionHelper.NotNull(eventsStore, "eventsStore");
            AssertionHelper.NotNull(reducer, "reducer");
            AssertionHelper.NotNull(commandPolicy, "commandPolicy");
            AssertionHelper.NotNull(eventSource, "eventSource");
            AssertionHelper.NotNull(actionRetryProvider, "actionRetryProvider");
            AssertionHelper.NotNull(scheduledTaskTimer, "scheduledTaskTimer");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");

            this.Id = id;
            this.reducer = reducer;
            this.actionRetryProvider = actionRetryProvider;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.commandPolicy = commandPolicy;
            this.eventsStore = eventsStore;
            this.eventSource = eventSource;
            this.scheduledTaskTimer = scheduledTaskTimer;

            this.DisposalFlag = new DisposalFlag(nameof(AbstractAggregate<TAggregateEventData, TState, TDomainViolationReason>));
        }

        /// <summary>
        /// Gets the ID of the domain event sourcing aggregate.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the ID of the last event that has been shared with this aggregate instance.
        /// </summary>
        /// <remarks>
        /// Note that this does not necessarily mean that the event has been observed and reduced into the aggregate model of state.
        /// </remarks>
        public long EventId { get; private set; }

        /// <summary>
        /// Gets the disposal flag.
        /// </summary>
        protected DisposalFlag DisposalFlag { get; }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public async Task<long> HandleAsync(ICommand command, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(command, "command");

            // Checked here as well as inside the buffered operation: this check rejects the
            // command before it is queued, and the inner check covers disposal that happens while
            // it waits in the queue.
            this.DisposalFlag.AssertNotDisposed($"Unable to handle command '{command}' for aggregate '{this.Id}' as the instance has been disposed.");

            try
            {
                // Ensure this event aggregate instance has been initialized. This is awaited before
                // the command is queued, as the initial fast-forward runs in the same buffer.
                await this.EnsureInitializedAsync();

                // Every command, every received batch and the initial fast-forward go through the
                // same buffer, so committedState and EventId are only changed by one operation at
                // a time, provided the buffer runs operations one after another.
                return await this.asyncOperationBuffer.EnqueueAsync(AsyncOperationFactory.FromFunction(async () =>
                {
                    // Ensure this event aggregate instance has not been disposed.
                    this.DisposalFlag.AssertNotDisposed(
                        $"Unable to handle command '{command}' for aggregate '{this.Id}' as the instance has been disposed.");

                    // Generate the domain events which should be persisted to the underlying store and shared with other system subscribers.
                    Logger.Verbose("Handling command '{0}' in event aggregate '{1}' by generating the representative domain event data.", command, this.Id);
                    // The first attempt uses events built from the current committed state; after
                    // a concurrency failure the refresh callback catches up from the store and
                    // builds the events again against the newer state.
                    await this.actionRetryProvider.ExecuteAndRetryAsync<IEnumerable<TAggregateEventData>, object>(
                        this.commandPolicy.Handle(command, this.committedState),
                        async eventData =>
                        {
                            // Ensure this event aggregate instance has not been disposed.
                            this.DisposalFlag.AssertNotDisposed(
                                $"Unable to handle command '{command}' for aggregate '{this.Id}' as the instance has been disposed.");

                            // Commit the new events to the remote event store.
                            await this.CommitAsync(eventData, command.RequestId, cancellationToken);
                            // The retry provider needs a result type, and the value is never used;
                            // the result of the command is the EventId read after the commit.
                            return null;
                        },
                        ShouldRetryOnException,
                        async previousEventData =>
                        {
                            // Catch up with the event record and regenerate the domain events against the updated state.
                            await this.FastForwardAsync(false);
                            // The command is evaluated again instead of reusing previousEventData,
                            // because events built against stale state may no longer be valid or
                            // numbered correctly.
                            return this.commandPolicy.Handle(command, this.committedState);
                        },
                        "handling aggregate command");
                    // EventId now points at the last event this command saved, for example 12 if
                    // it was 10 before and two events were committed.
                    return this.EventId;
                }));
            }
            catch (EventsStoreOperationException eventsStoreOperationException)
            {
                // Only store failures are mapped here; a domain violation thrown by the policy or
                // the reducer, or a disposal assertion, reaches the caller unchanged.
                switch (eventsStoreOperationException.FailureReason)
                {
                    case EventsStoreOperationFailureReason.Infrastructure:
                    case EventsStoreOperationFailureReason.InfrastructureCritical:
                        throw new AggregateOperationException(
                            $"Failed to handle command '{command}' in event aggregate '{this.Id}' as infrastructure error occured.",
                            eventsStoreOperationException,
                            AggregateOperationFailureReason.Infrastructure);
                    // A concurrency failure only gets this far after ShouldRetryOnException has
                    // allowed retries and the retry provider has given up, which is why the
                    // message calls it sustained.
                    case EventsStoreOperationFailureReason.Concurrency:
                        throw new AggregateOperationException(
                            $"Failed to handle command '{command}' in event aggregate '{this.Id}' as a sustained concurrency violation occured.",
                            eventsStoreOperationException,
                            AggregateOperationFailureReason.Concurrency);
                    case EventsStoreOperationFailureReason.InvalidData:
                        throw new AggregateOperationException(
                            $"Failed to handle command '{command}' in event aggregate '{this.Id}' as the generated event data was invalid.",
                            eventsStoreOperationException,
                            AggregateOperationFailureReason.InvalidData);
                    case EventsStoreOperationFailureReason.Serialization:
                        throw new AggregateOperationException(
                            $"Failed to handle command '{command}' in event aggregate '{this.Id}' as the generated event data could not be serialized.",
                            eventsStoreOperationException,
                            AggregateOperationFailureReason.Serialization);
                    default:
                        throw new AggregateOperationException(
                            $"Failed to handle command '{command}' in event aggregate '{this.Id}' due to an unknown error.",
                            eventsStoreOperationException,
                            AggregateOperationFailureReason.Unknown);
                }
            }
        }

        /// <summary>
        /// Handles disposal of the event aggregate instance, unsubscribing from event sources and stopping the buffer
        /// which enqueues asynchronous operations.
        /// </summary>
        /// <param name="disposing">
        /// Whether or not we're disposing the event sourcing aggregate.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // TrySet succeeds only on the first call, so disposing twice cancels the buffer and
            // unsubscribes only once.
            if (this.DisposalFlag.TrySet() == false)
            {
                return;
            }

            // Queued commands and received batches are cancelled before unsubscribing, so no
            // pending operation runs against a disposed instance.
            this.asyncOperationBuffer.CancelAll(true);
            this.eventSource.EventsReceived -= this.OnEventReceived;
        }

        /// <summary>
        /// Gets the aggregate model state asynchronously.
        /// </summary>
        /// <returns>
        /// A <see cref="Task{TResult}"/> representing the asynchronous operation with the result being the aggregate model state.
        /// </returns>
        protected async Task<TState> GetStateAsync()
        {
            // Ensure this event aggregate instance has been initialized.
            await this.EnsureInitializedAsync();
            // Returns the last committed state, which can be behind the store until missed events
            // are fetched and integrated.
            return this.committedState;
        }

        /// <summary>
        /// Handles a committed event of type <see cref="AggregateEvent{TAggregateEventData}"/> for further processing.
        /// </summary>
        /// <param name="committedEvent">
        /// The <see cref="AggregateEvent{TAggregateEventData}" /> that has been committed.
        /// </param>
        /// <remarks>
        /// Note that this method must be very fast, as it blocks aggregate state updates during its execution. If
        /// processing requires further asynchronous response in order to place the application into a consistent
        /// state, then this should be handled separately on an execution context external to the aggregate.
        ///
        /// For instance, this could occur when an event must be responded to with a subsequent modification to the
        /// event aggregate, as is the case of events observed indirectly e.g. request messages.
        /// </remarks>
        protected abstract void HandleCommittedEvent(AggregateEvent<TAggregateEventData> committedEvent);

        /// <summary>
        /// Checks whether or not the current task should be retried.
        /// </summary>
        /// <param name="exception">
        /// The <see cref="Exception"/> that was thrown.
        /// </param>
        /// <returns>
        /// Whether or not the operation should be retried.
        /// </returns>
        private static bool ShouldRetryOnException(Exception exception)
        {
            AssertionHelper.NotNull(exception, "exception");
            // Only concurrency conflicts are retried, because a fast-forward can resolve them;
            // infrastructure, data and serialization failures fail on the first attempt.
            return exception is EventsStoreOperationException eventsStoreOperationException
                && eventsStoreOperationException.FailureReason == EventsStoreOperationFailureReason.Concurrency;
        }

        /// <summary>
        /// Ensures that this event sourcing aggregate has been initialized and the event source has been
        /// subscribed to.
        /// </summary>
        /// <returns>
        /// A <see cref="Task"/> representing the asynchronous operation.
        /// </returns>
        private Task EnsureInitializedAsync()
        {
            if (this.isInitializingFlag.TrySet())
            {
                this.Initialize();
            }

            // Once initialization has failed this task stays faulted and is never reset, so every
            // later command or state read gets the same exception.
            return this.initializationTaskCompletionSource.Task;
        }

        /// <summary>
        /// Initializes this aggregate instance.
        /// </summary>
        private void Initialize()
        {
            // Subscribe to event notifications
            this.eventSource.EventsReceived += this.OnEventReceived;

            // Perform initial fast forward task (polling will occur asynchronously).
            var initializationTask = new SchedulableActionTask("initialize event aggregate", async () =>
                {
                    try
                    {
                        Logger.Verbose("Initializing event aggregate with ID '{0}' by fast forwarding the event record.", this.Id);
                        // Passing true keeps HandleCommittedEvent from running for history
                        // replayed at start-up. It runs in the buffer, so batches received
                        // meanwhile are integrated after it.
                        await this.asyncOperationBuffer.EnqueueAsync(AsyncOperationFactory.FromFunction<object>(async () =>
                        {
                            await this.FastForwardAsync(true);
                            return null;
                        }));
                        this.initializationTaskCompletionSource.SetResult(null);
                    }
                    catch (EventsStoreOperationException eventsStoreOperationException)
                    {
                        // If the error wasn't supposed to be recoverable, let's break.
                        if (eventsStoreOperationException.FailureReason == EventsStoreOperationFailureReason.InfrastructureCritical)
                        {
                            // A critical infrastructure failure ends initialization for good;
                            // other store failures fall through and are retried on the timer.
                            this.initializationTaskCompletionSource.SetException(
                                new AggregateOperationException(
                                    $"Unable to initialize event aggregate '{this.Id}' as an unrecoverable error was encountered while fetching the current state.",
                                    eventsStoreOperationException,
                                    AggregateOperationFailureReason.Infrastructure));
                            return;
                        }

                        Logger.Error(
                            "Unable to initialize event aggregate '{0}' as an error was encountered while fetching the current state. If this error persists, it may indicate something wrong with your infrastructure. Retrying initialization...",
                            eventsStoreOperationException,
                            this.Id);
                        // The task stays pending while the retry is scheduled, so callers keep
                        // waiting for a later attempt instead of failing.
                        this.scheduledTaskTimer.Schedule();
                    }
                    catch (DomainStateViolationException<TDomainViolationReason> domainStateViolationException)
                    {
                        this.initializationTaskCompletionSource.SetException(
                            new AggregateOperationException(
                            $"Unable to correctly initialize aggregate state in aggregate '{this.Id}' as the event record is corrupt remotely. Please take action to reset the remote store.",
                            domainStateViolationException,
                            AggregateOperationFailureReason.CorruptedDatabase));
                    }
                    catch (Exception exception)
                    {
                        // Any other failure is final and also stops scheduled retries, because
                        // nothing schedules the task again.
                        this.initializationTaskCompletionSource.SetException(exception);
                    }
                });
            // The task is registered with the timer before the first run, so Schedule() in the
            // catch block can run it again.
            this.scheduledTaskTimer.SetTask(initializationTask);
            initializationTask.Run();
        }

        /// <summary>
        /// Fetches aggregated events out of the underlying store since the last event we
        /// have knowledge about and integrates them synchronously into the aggregate model.
        /// </summary>
        /// <param name="isInitialization">
        /// Whether or not this call is being made as part of the initialization logic.
        /// </param>
        /// <returns>
        /// Returns a <see cref="Task"/> representing the asynchronous operation.
        /// </returns>
        /// <exception cref="EventsStoreOperationException">
        /// Thrown if there was an error fetching events from the underlying event store driver implementation.
        /// </exception>
        /// <exception cref="DomainStateViolationException{TDomainViolationReason}">
        /// Thrown if there was a violation of the constraints on the state domain model due to the new events received.
        /// </exception>
        private async Task FastForwardAsync(bool isInitialization)
        {
            try
            {
                // Retrieve missing events.
                Logger.Verbose("Fast forwarding events in event aggregate '{0}' by fetching events since last known event with ID '{1}'.", this.Id, this.EventId);
                // Fetches everything after the last known event; with EventId 0 at start-up this
                // is the whole record of the aggregate.
                var events = await this.eventsStore.GetEventsSinceAsync(this.Id, this.EventId, CancellationToken.None);
                if (events.Any() == false)
                {
                    Logger.Verbose("No new events were found while fast forwarding events in event aggregate '{0}' by fetching events since last known event with ID '{1}'.", this.Id, this.EventId);
                    return;
                }

                // Integrate events into aggregate state.
                Logger.Verbose("Handling '{0}' fast-forward events in event aggregate '{1}' since last known event with ID '{2}' by integrating events into aggreate state.", events.Count(), this.Id, this.EventId);
                var newState = this.IntegrateEvents(events);
                // The state is only replaced after every fetched event reduces without error.
                this.CommitState(newState);

                // Notify remote subscribers about committed event, if not initializing.
                if (isInitialization == false)
                {
                    foreach (var aggregateEvent in events)
                    {
                        this.HandleCommittedEvent(aggregateEvent);
                    }
                }
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                throw new InvalidOperationException(
                    $"Unable to fast forwarding events in event aggregate '{this.Id}' since last known event with ID '{this.EventId}' as the events store was disposed.",
                    objectDisposedException);
            }
        }

        /// <summary>
        /// Reduces a collection of <see cref="AggregateEvent{TAggregateEventData}"/> into the resulting aggregate state.
        /// </summary>
        /// <param name="aggregateEvents">
        /// The collection of <see cref="AggregateEvent{TAggregateEventData}"/> that should be reduced.
        /// </param>
        /// <returns>
        /// A <see cref="TState"/> representing the aggregate state, having reduced the collection provided.
        /// </returns>
        private TState IntegrateEvents(IEnumerable<AggregateEvent<TAggregateEventData>> aggregateEvents)
        {
            AssertionHelper.NotNull(aggregateEvents, "aggregateEvents");

            var newState = this.committedState;
            var eventId = this.EventId;
            foreach (var aggregateEvent in aggregateEvents)
            {
                // Events must follow on without gaps; with EventId 7 the next one must be 8, so a
                // gap or a repeated event stops integration.
                if (aggregateEvent.EventId != eventId + 1)
                {
                    throw new InvalidOperationException(
                        $"Unable to integrate event in event sourcing aggregate with ID '{this.Id}' as the aggregate ID violates the event sequencing order. The event ID is '{aggregateEvent.EventId}' and the latest aggregate event ID is '{eventId}'.");
                }

                eventId = aggregateEvent.EventId;
                newState = this.reducer.Reduce(aggregateEvent.AggregateEventData, newState);
            }

            // EventId moves forward only once every event of the batch has been reduced, so a
            // failing batch leaves it at the last integrated event.
            this.EventId = eventId;
            return newState;
        }

        /// <summary>
        /// Commits the events of type <see cref="TAggregateEventData"/> to the underlying remote store, storing them
        /// for potential later retrieval, and notifying other subscribers about the new events.
        /// </summary>
        /// <param name="eventData">
        /// The events of type <see cref="TAggregateEventData"/> which represent the domain event data.
        /// </param>
        /// <param name="requestId">
        /// The client-generated ID of the command that generated the events.
        /// </param>
        /// <param name="cancellationToken">
        /// A <see cref="CancellationToken"/> representing an upstream cancellation token.
        /// </param>
        /// <returns>
        /// A <see cref="Task"/> representing the asynchronous operation.
        /// </returns>
        /// <exception cref="EventsStoreOperationException">
        /// Thrown if there was an error saving events remotely through the underlying event store driver implementaion.
        /// </exception>
        private async Task CommitAsync(IEnumerable<TAggregateEventData> eventData, string requestId, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(eventData, "eventData");
            AssertionHelper.NotNullOrEmpty(requestId, "requestId");

            // Construct the underlying event aggregates and keep track of the updated remote event ID depending upon success.
            var previousEventId = this.EventId;
            // The new events are numbered on from the last known event; with EventId 5 and three
            // events they get IDs 6, 7 and 8.
            var newRemoteEventId = this.EventId;
            var unprocessedEvents = new List<AggregateEvent<TAggregateEventData>>();
            foreach (var eventElement in eventData)
            {
                newRemoteEventId++;
                unprocessedEvents.Add(
                    new AggregateEvent<TAggregateEventData>(
                        newRemoteEventId,
                        this.Id,
                        requestId,
                        DateTimeOffset.UtcNow,
                        string.Empty,
                        eventElement));
            }

            Logger.Verbose(
                "Integrating '{0}' new unprocessed events in the aggregate with ID '{1}'. Events: '{2}'.",
                unprocessedEvents.Count,
                this.Id,
                string.Join(", ", unprocessedEvents));

            // As this may throw locally due to a domain violation, integrate these events
            // into the model state first.
            var newState = this.IntegrateEvents(unprocessedEvents);

            // Actually save the events remotely.
            try
            {
                Logger.Verbose(
                    "Saving '{0}' new unprocessed events to the underlying store in the aggregate with ID '{1}'. Events: '{2}'.",
                    unprocessedEvents.Count,
                    this.Id,
                    string.Join(", ", unprocessedEvents));
                // The store is expected to reject IDs that are already taken. That rejection
                // becomes the concurrency failure that starts a fast-forward and a retry.
                await this.eventsStore.AddEventsAsync(unprocessedEvents, cancellationToken);
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                throw new InvalidOperationException($"Failed to add events on events store in aggregate '{this.Id}' as the store has been disposed.", objectDisposedException);
            }
            catch
            {
                Logger.Warn(
                    "Handling exception while adding unprocessed events to the underlying store for aggregate '{0}' by resetting event ID from '{1}' to '{2}'.",
                    this.Id,
                    this.EventId,
                    previousEventId);
                // EventId is rolled back so that the fast-forward before a retry fetches from the
                // last event that was actually saved, not from the IDs the failed save tried to
                // use.
                this.EventId = previousEventId;
                throw;
            }

            // Save the model semantics as successful.
            this.CommitState(newState);

            Logger.Verbose("Successfully saved '{0}' unprocessed events to underlying store. Notifying of '{0}' new committed events.", unprocessedEvents.Count);

            // Notify remote subscribers of the new events.
            foreach (var unprocessedEvent in unprocessedEvents)
            {
                // Subscribers only hear about events after the store has accepted them and the
                // state is committed.
                this.HandleCommittedEvent(unprocessedEvent);
            }
        }

        /// <summary>
        /// Commits the new aggregate state.
        /// </summary>
        /// <param name="newState">
        /// The new <see cref="TState"/> that should be committed.
        /// </param>
        private void CommitState(TState newState)
        {
            // The reducer must never return null, because the committed state always has to hold a
            // value.
            AssertionHelper.NotNull(newState, "newState");
            var oldState = this.committedState;
            this.committedState = newState;
            Logger.Info("The committed state in event aggregate with ID '{0}' has changed from '{1}' to '{2}'.", this.Id, oldState, this.committedState);
        }

        /// <summary>
        /// Handles the service bus event received.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="eventBusEventsReceivedEventArgs">
        /// The <see cref="EventBusEventsReceivedEventArgs{TAggregateEventData}"/> event args.
        /// </param>
        private async void OnEventReceived(object sender, EventBusEventsReceivedEventArgs<TAggregateEventData> eventBusEventsReceivedEventArgs)
        {
            // Filter the aggregate events to only those relevant to this aggregate, i.e. ensure that polling events are processed correctly since
            // we're actually polling for events that are relevant across the event store, but this instance is only handling a single aggregate.
            var aggregateEvents = eventBusEventsReceivedEventArgs.Events.Where(e => string.Equals(e.AggregateId, this.Id, StringComparison.OrdinalIgnoreCase));
            // This enumeration is lazy and is evaluated again later inside the buffered operation.
            if (aggregateEvents.Any() == false)
            {
                return;
            }

            Logger.Verbose("Queueing operation to process '{0}' received events for the event aggregate with ID '{1}'.", aggregateEvents.Count(), this.Id);
            // async void: an exception from the buffer, such as cancellation after disposal,
            // cannot be seen by the event source.
            await this.asyncOperationBuffer.EnqueueAsync(AsyncOperationFactory.FromFunction<object>(() =>
            {
                // The subsequent event aggregation assumes in-order delivery of events. Depending upon the pub/sub
                // system in use, this assumption may not hold. As such, ensure that the events are ordered and contain
                // an expected batch of events before aggregating them.
                var orderedAggregateEvents = aggregateEvents.Where(e => e.EventId > this.EventId).OrderBy(e => e.EventId).ToList();

                // If there aren't any events as an expected batch, ignore this current batch.
                if (orderedAggregateEvents.Any() == false || orderedAggregateEvents.ElementAt(0).EventId != this.EventId + 1)
                {
                    Logger.Verbose("Ignoring handling '{0}' events received for the aggregate with ID '{1}' as they are out of sequence with the current event ID '{2}'. Events: '{3}'.", aggregateEvents.Count(), this.Id, this.EventId, string.Join(", ", aggregateEvents));
                    return Task.FromResult<object>(null);
                }

                // Reduce the events into the model state and notify subscribers
                Logger.Verbose("Handling '{0}' events received for the aggregate with ID '{1}' by aggregating '{2}' unseen events: '{3}'.", aggregateEvents.Count(), this.Id, orderedAggregateEvents.Count, string.Join(", ", orderedAggregateEvents));
                try
                {
                    // Reduce the events into the local aggregate model state
                    var newState = this.IntegrateEvents(orderedAggregateEvents);
                    this.CommitState(newState);

                    // Notify remote subscribers of the new events.
                    foreach (var orderedAggregateEvent in orderedAggregateEvents)
                    {
                        this.HandleCommittedEvent(orderedAggregateEvent);
                    }
                }
                catch (DomainStateViolationException<TDomainViolationReason> domainStateViolationException)
                {
                    Logger.Error(
                        "Failed to process '{0}' polled events in event aggregate '{1}' as the events violate the specific constraints on the domain model.",
                        domainStateViolationException,
                        orderedAggregateEvents.Count,
                        this.Id);
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    Logger.Error(
                        "Failed to process '{0}' polled events in event aggregate '{1}' as the events start with ID '{2}' and the last known aggregate event ID is '{3}'.",
                        invalidOperationException,
                        orderedAggregateEvents.Count,
                        this.Id,
                        orderedAggregateEvents.FirstOrDefault()?.EventId,
                        this.EventId);
                }

                return Task.FromResult<object>(null);
            }));
        }
    }
}
