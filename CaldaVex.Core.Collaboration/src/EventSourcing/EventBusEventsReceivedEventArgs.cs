using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Represents <see cref="EventArgs"/> describing aggregation-specific events that have been received by the
    /// event source.
    /// </summary>
    /// <typeparam name="TAggregateEventData">
    /// The type of the aggregate-specific event data on events.
    /// </typeparam>
    public class EventBusEventsReceivedEventArgs<TAggregateEventData> : EventArgs
        where TAggregateEventData : class
    {
        /// <summary>
        /// Instantiates a new <see cref="EventBusEventsReceivedEventArgs{TAggregateEventData}"/>.
        /// </summary>
        /// <param name="events">
        /// The received aggregate-specific events.
        /// </param>
        public EventBusEventsReceivedEventArgs(IEnumerable<AggregateEvent<TAggregateEventData>> events)
        {
            // Events is held by reference, so a caller that mutates the collection later changes
            // what handlers see.
            AssertionHelper.NotNull(events, "events");

            Events = events;
        }
        
        /// <summary>
        /// Gets the received aggregate-specific events.
        /// </summary>
        public IEnumerable<AggregateEvent<TAggregateEventData>> Events { get; }
    }
}
