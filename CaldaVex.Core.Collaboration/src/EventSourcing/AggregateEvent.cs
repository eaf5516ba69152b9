using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Represents an aggregate-based event.
    /// </summary>
    /// <typeparam name="TAggregateEventData">
    /// The type of the aggregate-specific event data.
    /// </typeparam>
    public class AggregateEvent<TAggregateEventData>
        where TAggregateEventData : class
    {
        /// <summary>
        /// Instantiates a new <see cref="AggregateEvent{TAggregateEventData}"/>.
        /// </summary>
        /// <param name="eventId">
        /// The event identifier.
        /// </param>
        /// <param name="aggregateId">
        /// The identifier of the aggregate against which the event has occurred.
        /// </param>
        /// <param name="requestId">
        /// The identifier of the client request that triggered the event.
        /// </param>
        /// <param name="timestamp">
        /// The <see cref="DateTimeOffset"/> timestamp representing when the event took place.
        /// </param>
        /// <param name="context">
        /// Any event context.
        /// </param>
        /// <param name="aggregateEventData">
        /// The data associated with the event.
        /// </param>
        public AggregateEvent(long eventId, string aggregateId, string requestId, DateTimeOffset timestamp, string context, TAggregateEventData aggregateEventData)
        {
            // Aggregate ID must be non-empty, but request ID only has to be non-null, so an empty
            // request ID is accepted. Context is not checked and may be null.
            AssertionHelper.NotNullOrEmpty(aggregateId, "aggregateId");
            AssertionHelper.NotNull(requestId, "requestId");
            AssertionHelper.NotNull(aggregateEventData, "aggregateEventData");

            // This overload never sets GlobalEventId, so it stays 0. Events built this way cannot
            // advance a polling cursor that reads GlobalEventId.
            EventId = eventId;
            AggregateId = aggregateId;
            RequestId = requestId;
            Timestamp = timestamp;
            Context = context;
            AggregateEventData = aggregateEventData;
        }

        /// <summary>
        /// Instantiates a new <see cref="AggregateEvent{TAggregateEventData}"/>.
        /// </summary>
        /// <param name="globalEventId">
        /// The global event identifier.
        /// </param>
        /// <param name="eventId">
        /// The event identifier.
        /// </param>
        /// <param name="aggregateId">
        /// The identifier of the aggregate against which the event has occurred.
        /// </param>
        /// <param name="requestId">
        /// The identifier of the client request that triggered the event.
        /// </param>
        /// <param name="timestamp">
        /// The <see cref="DateTimeOffset"/> timestamp representing when the event took place.
        /// </param>
        /// <param name="context">
        /// Any event context.
        /// </param>
        /// <param name="aggregateEventData">
        /// The data associated with the event.
        /// </param>
        public AggregateEvent(long globalEventId, long eventId, string aggregateId, string requestId, DateTimeOffset timestamp, string context, TAggregateEventData aggregateEventData)
        {
            // These are the same preconditions as the other constructor. Only this overload
            // carries the global, store-wide ordering ID.
            AssertionHelper.NotNullOrEmpty(aggregateId, "aggregateId");
            AssertionHelper.NotNull(requestId, "requestId");
            AssertionHelper.NotNull(aggregateEventData, "aggregateEventData");

            // The polling connection resumes from the GlobalEventId of the last event in a batch.
            // Values must therefore increase across aggregates, not just within one.
            GlobalEventId = globalEventId;
            EventId = eventId;
            AggregateId = aggregateId;
            RequestId = requestId;
            Timestamp = timestamp;
            Context = context;
            AggregateEventData = aggregateEventData;
        }

        /// <summary>
        /// Gets the globally incrementing unique identifier for this event.
        /// </summary>
        public long GlobalEventId { get; }

        /// <summary>
        /// Gets the unique identifier for the event.
        /// </summary>
        /// <remarks>
        /// This is only unique within the scope of an individual owning aggregate. Different aggregates will have events with
        /// overlapping identifiers.
        /// </remarks>
        public long EventId { get; }

        /// <summary>
        /// Gets the unique identifier of the aggregate against which the event has occurred.
        /// </summary>
        public string AggregateId { get; }

        /// <summary>
        /// Gets the unique identifier of the client request that triggered the event.
        /// </summary>
        public string RequestId { get; }

        /// <summary>
        /// Gets or sets a <see cref="DateTimeOffset"/> timestamp representing when the event took place.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// Gets any event context.
        /// </summary>
        public string Context { get; }

        /// <summary>
        /// Gets the data associated with the event.
        /// </summary>
        public TAggregateEventData AggregateEventData { get; }

        /// <summary>
        /// Provides a string representation of the event.
        /// </summary>
        /// <returns>
        /// The string representation.
        /// </returns>
        public override string ToString()
        {
            return $"[Aggregate Event: EventId={EventId}, AggregateId={AggregateId}, RequestId={RequestId}, Timestamp={Timestamp}, Context={Context ?? "<none>"}]";
        }
    }
}
