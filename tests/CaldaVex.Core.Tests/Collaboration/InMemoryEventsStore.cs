using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.EventSourcing;

namespace CaldaVex.Core.Tests.Collaboration
{
    /// <summary>
    /// An events store kept in memory: events are numbered store-wide as they are added, and an
    /// event whose ID is already taken in its aggregate is refused as a concurrency failure.
    /// </summary>
    internal sealed class InMemoryEventsStore<TAggregateEventData> : IEventsStore<TAggregateEventData>
        where TAggregateEventData : class
    {
        private readonly List<AggregateEvent<TAggregateEventData>> events = new List<AggregateEvent<TAggregateEventData>>();

        public Task AddEventsAsync(IEnumerable<AggregateEvent<TAggregateEventData>> aggregateEvents, CancellationToken cancellationToken)
        {
            lock (events)
            {
                foreach (var aggregateEvent in aggregateEvents)
                {
                    if (events.Any(e => e.AggregateId == aggregateEvent.AggregateId && e.EventId == aggregateEvent.EventId))
                    {
                        throw new EventsStoreOperationException("The event ID is taken.", null, EventsStoreOperationFailureReason.Concurrency);
                    }
                    events.Add(new AggregateEvent<TAggregateEventData>(events.Count + 1, aggregateEvent.EventId, aggregateEvent.AggregateId,
                        aggregateEvent.RequestId, aggregateEvent.Timestamp, aggregateEvent.Context, aggregateEvent.AggregateEventData));
                }
            }
            return Task.FromResult<object>(null);
        }

        public Task<IEnumerable<AggregateEvent<TAggregateEventData>>> GetEventsAsync(string aggregateId, CancellationToken cancellationToken)
        {
            return GetEventsSinceAsync(aggregateId, 0, cancellationToken);
        }

        public Task<IEnumerable<AggregateEvent<TAggregateEventData>>> GetEventsSinceAsync(string aggregateId, long eventId, CancellationToken cancellationToken)
        {
            lock (events)
            {
                return Task.FromResult<IEnumerable<AggregateEvent<TAggregateEventData>>>(
                    events.Where(e => e.AggregateId == aggregateId && e.EventId > eventId).ToList());
            }
        }

        public Task<IEnumerable<AggregateEvent<TAggregateEventData>>> GetEventsSinceAsync(long globalEventId, CancellationToken cancellationToken)
        {
            lock (events)
            {
                return Task.FromResult<IEnumerable<AggregateEvent<TAggregateEventData>>>(
                    events.Where(e => e.GlobalEventId > globalEventId).ToList());
            }
        }

        public void Dispose()
        {
        }
    }
}
