/*
 * Defines an asynchronous, disposable store that appends aggregate events and reads them back,
 * with event payloads limited to reference types.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    public interface IEventsStore<TAggregateEventData> : IDisposable where TAggregateEventData : class
    {
        Task AddEventsAsync(IEnumerable<AggregateEvent<TAggregateEventData>> aggregateEvents, CancellationToken cancellationToken);

        Task<IEnumerable<AggregateEvent<TAggregateEventData>>> GetEventsAsync (string aggregateId, CancellationToken cancellationToken);

        /// <summary>
        /// Reads one aggregate's events starting from a given event id, unlike GetEventsAsync,
        /// which takes only the aggregate id.
        /// </summary>
        Task<IEnumerable<AggregateEvent<TAggregateEventData>>> GetEventsSinceAsync (string aggregateId, long eventId, CancellationToken cancellationToken);

        /// <summary>
        /// Takes no aggregate id, so this id picks events across all aggregates rather than within
        /// one aggregate's stream.
        /// </summary>
        Task<IEnumerable<AggregateEvent<TAggregateEventData>>> GetEventsSinceAsync (long globalEventId, CancellationToken cancellationToken);
    }
}
