using System;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Defines an interface for an event source.
    /// </summary>
    /// <typeparam name="TAggregateEventData">
    /// The type of the aggregate event data.
    /// </typeparam>
    /// <remarks>
    /// Implementations of IEventSource should always deliver to all the subscribers in a constructive way.
    /// Meaning that if the instance has an event with more history and the subscriber is lagging, it should
    /// always deliver the newest event containing the data from all previous events (where applicable).
    /// In addition to publication of the most recent event if the subscriber is lagging more than 1 message,
    /// subscribers will always receive a consecutive real-time stream of events before, during and after the
    /// delivery of the "state-carrying event" i.e. the most recent event containing the aggregate state.
    /// This means that subscribers will not miss any events published after the state-carrying event. Or put
    /// in other words that the state-carrying event delivery does not stop delivery of subsequent events.
    /// </remarks>
    public interface IEventSource<TAggregateEventData>
        where TAggregateEventData : class
    {
        /// <summary>
        /// Raised when event bus has events received.
        /// </summary>
        event EventHandler<EventBusEventsReceivedEventArgs<TAggregateEventData>> EventsReceived;
    }
}
