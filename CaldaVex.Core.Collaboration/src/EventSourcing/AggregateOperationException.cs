using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Represents the exceptional case of an aggregate operation failing.
    /// </summary>
    [Serializable]
    public sealed class AggregateOperationException : Exception
    {
        /// <summary>
        /// Instantiates a new <see cref="AggregateOperationException"/>.
        /// </summary>
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// <param name="innerException">
        /// The base exception.
        /// </param>
        /// <param name="failureReason">
        /// The specific reason for the aggregate operation having failed.
        /// </param>
        public AggregateOperationException(string message, Exception innerException, AggregateOperationFailureReason failureReason)
        : base(message, innerException)
        {
            // The reason is kept both as a property and in Exception.Data, so it can be read
            // through the base Exception type.
            FailureReason = failureReason;
            // Data.Add throws if the key already exists. That is fine in a constructor because
            // Data starts empty.
            Data.Add(nameof(FailureReason), failureReason);
        }

        /// <summary>
        /// Instantiates a new <see cref="AggregateOperationException"/> from serialized data.
        /// </summary>
        /// <param name="info">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The serialization context.
        /// </param>
        private AggregateOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the specific reason for the aggregate operation having failed.
        /// </summary>
        public AggregateOperationFailureReason FailureReason { get; }
    }
}
