using System.Collections.Generic;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    ///     Defines an interface for an event publisher.
    /// </summary>
    /// <typeparam name="TAggregateEventData">
    ///     The type of the aggregate event data.
    /// </typeparam>
    public interface IEventPublisher<TAggregateEventData>
        where TAggregateEventData : class
    {
        /// <summary>
        /// Publishes the specified events.
        /// </summary>
        /// <param name="events">
        /// The events.
        /// </param>
        void Publish([NotNull] [ItemNotNull] IEnumerable<AggregateEvent<TAggregateEventData>> events);
    }
}
