using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Represents the exceptional case of an event store operation failing.
    /// </summary>
    [Serializable]
    public sealed class EventsStoreOperationException : Exception
    {
        /// <summary>
        /// Instantiates a new <see cref="EventsStoreOperationException"/>.
        /// </summary>
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// <param name="innerException">
        /// The base exception.
        /// </param>
        /// <param name="failureReason">
        /// The specific reason for the event store operation having failed.
        /// </param>
        public EventsStoreOperationException(string message, Exception innerException, EventsStoreOperationFailureReason failureReason)
            : base(message, innerException)
        {
            // The reason is also stored in Data under "FailureReason" so it can be read without
            // casting to this type.
            FailureReason = failureReason;
            Data.Add(nameof(FailureReason), failureReason);
        }

        /// <summary>
        /// Instantiates a new <see cref="EventsStoreOperationException"/> from serialized data.
        /// </summary>
        /// <param name="info">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The serialization context.
        /// </param>
        private EventsStoreOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the specific reason for the event store operation having failed.
        /// </summary>
        public EventsStoreOperationFailureReason FailureReason { get; }
    }
}
