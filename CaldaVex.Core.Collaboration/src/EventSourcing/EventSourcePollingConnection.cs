/*
 * Polls an events store on a timer and republishes whatever it returns onto an event bus. The
 * constructor hands PollEventsAsync to the scheduled task timer and schedules it at once, so
 * polling starts on construction. Each run asks the store for events after the cursor held in
 * globalEventId, moves the cursor to the last returned event's global ID, publishes the batch, and
 * then schedules the next run itself. Dispose sets a shared disposal flag and disposes the timer;
 * the poll checks that flag before and after its await and stops rescheduling once it is set.
 */
using System;
using System.Linq;
using System.Threading;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Provides an <see cref="IEventSourcePollingConnection"/> implemented in terms of polling against an event source.
    /// </summary>
    /// <typeparam name="TAggregateEventData">
    /// The type of the aggregate-specific event data on events.
    /// </typeparam>
    internal sealed class EventSourcePollingConnection<TAggregateEventData> : IEventSourcePollingConnection
        where TAggregateEventData : class
    {
        private readonly IEventsStore<TAggregateEventData> eventsStore;
        private readonly IEventPublisher<TAggregateEventData> eventBus;
        private readonly IScheduledTaskTimer scheduledTaskTimer;
        private readonly ISchedulingPolicy schedulingPolicy;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("EventSourcePollingConnection");
        /// <summary>
        /// Cursor of the last published global event ID; it starts at zero, so the first poll asks
        /// for events since 0.
        /// </summary>
        private long globalEventId;

        /// <summary>
        /// Instantiates a new <see cref="EventSourcePollingConnection{TAggregateEventData}"/>.
        /// </summary>
        /// <param name="eventsStore">
        /// The event source.
        /// </param>
        /// <param name="eventBus">
        /// The event bus.
        /// </param>
        /// <param name="scheduledTaskTimer">
        /// The scheduled task timer to use.
        /// </param>
        /// <param name="schedulingPolicy">
        /// The scheduling policy to use.
        /// </param>
        public EventSourcePollingConnection(
            IEventsStore<TAggregateEventData> eventsStore,
            IEventPublisher<TAggregateEventData> eventBus,
            IScheduledTaskTimer scheduledTaskTimer,
            ISchedulingPolicy schedulingPolicy)
        {
            AssertionHelper.NotNull(eventsStore, "eventsStore");
            AssertionHelper.NotNull(eventBus, "eventBus");
            AssertionHelper.NotNull(scheduledTaskTimer, "scheduledTaskTimer");
            AssertionHelper.NotNull(schedulingPolicy, "schedulingPolicy");

            this.eventsStore = eventsStore;
            this.eventBus = eventBus;
            this.scheduledTaskTimer = scheduledTaskTimer;
            this.schedulingPolicy = schedulingPolicy;

            // The task is set before Schedule because the timer runs that task; every later
            // scheduling comes from the end of PollEventsAsync.
            this.scheduledTaskTimer.SetTask(new SchedulableActionTask("Poll event sourcing events", PollEventsAsync));
            this.scheduledTaskTimer.Schedule();
        }

        /// <summary>
        /// Disposes all resources used by the connection.
        /// </summary>
        public void Dispose()
        {
            // TrySet succeeds only once, so repeated Dispose calls dispose the timer only once.
            if (disposalFlag.TrySet())
            {
                scheduledTaskTimer.Dispose();
            }
        }

        /// <summary>
        /// Handles the polling for events.
        /// </summary>
        private async void PollEventsAsync()
        {
            // Returning here without calling Schedule ends the polling loop.
            if (disposalFlag.IsSet)
            {
                Logger.Warn("Stopping polling on event source polling connection as the connection has been disposed.");

                return;
            }

            try
            {
                Logger.Verbose("Polling for events since '{0}' on event source polling connection.", globalEventId);
                var newEvents = await eventsStore.GetEventsSinceAsync(globalEventId, CancellationToken.None);

                // Dispose may run while the store call is awaited; the fetched batch is then
                // dropped and no next run is scheduled.
                if (disposalFlag.IsSet)
                {
                    Logger.Warn("Ignoring processing polled events on event source polling connection as the connection has since been disposed.");

                    return;
                }

                if (newEvents.Any())
                {
                    Logger.Verbose("Handling '{0}' new polled events since last event with ID '{1}' on event source polling connection by publishing on event bus: {2}.", newEvents.Count(), globalEventId, string.Join(", ", newEvents));

                    // The cursor follows the last element in the order the store returned them,
                    // e.g. a batch with global IDs 5, 6, 7 sets it to 7 and the next poll asks for
                    // events since 7.
                    globalEventId = newEvents.Last().GlobalEventId;

                    eventBus.Publish(newEvents);
                }
                else
                {
                    Logger.Verbose("Handling no new polled events since last event with ID '{0}' on event source polling connection by taking no action.", globalEventId);
                }

                // Reset runs only after a poll that threw no caught exception; both catch paths
                // skip it and go straight to rescheduling.
                schedulingPolicy.Reset();
            }
            catch (ObjectDisposedException exception)
            {
                // Both caught failures leave the cursor unchanged, so the next run retries from
                // the same global event ID.
                Logger.Error("Unable to poll events since last event ID '{0}' as the events store has been disposed", exception, globalEventId);
            }
            catch (EventsStoreOperationException exception)
            {
                Logger.Error("Unable to poll events since last event ID '{0}' as an error occurred. The polling connection will continue running. If the error persist, action should be taken to remedy the fault in the underlying infrastructure.", exception, globalEventId);
            }

            // Reached after success and after either caught failure, so polling continues after
            // errors; the two disposal returns above skip it.
            scheduledTaskTimer.Schedule();
        }
    }
}
