using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Provides the in-memory implementation of an <see cref="IEventPublisher{TAggregateEventData}"/> and
    /// <see cref="IEventSource{TAggregateEventData}"/>.
    /// </summary>
    /// <typeparam name="TAggregateEventData">
    /// The type of the aggregate-specific event data on events.
    /// </typeparam>
    public sealed class EventBus<TAggregateEventData> : IEventPublisher<TAggregateEventData>, IEventSource<TAggregateEventData>
        where TAggregateEventData : class
    {
        /// <summary>
        /// Notifies of events being received by the event bus.
        /// </summary>
        public event EventHandler<EventBusEventsReceivedEventArgs<TAggregateEventData>> EventsReceived;

        /// <summary>
        /// Publishes the supplied aggregate-based events to the event bus.
        /// </summary>
        /// <param name="events">
        /// The events.
        /// </param>
        public void Publish(IEnumerable<AggregateEvent<TAggregateEventData>> events)
        {
            // A null sequence is rejected here. An empty sequence is still raised to subscribers.
            AssertionHelper.NotNull(events, "events");

            // The same enumerable instance is handed to every handler without being materialised.
            // If it is lazy, each handler that enumerates it runs it again.
            EventUtilities.SafeRaise(this, ref EventsReceived, new EventBusEventsReceivedEventArgs<TAggregateEventData>(events));
        }
    }
}
