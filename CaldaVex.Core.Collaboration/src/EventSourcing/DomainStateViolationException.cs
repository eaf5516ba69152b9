using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// Represents the exceptional case of attempting to change the state of an <see cref="IRoot{TAggregateEvent}"/> in a manner
    /// that constitutes an unauthorized domain model operation on the aggregate.
    /// </summary>
    /// <typeparam name="TFailureReason">
    /// The type of failure reason.
    /// </typeparam>
    [Serializable]
    public sealed class DomainStateViolationException<TFailureReason> : Exception
    {
        /// <summary>
        /// Instantiates a new <see cref="DomainStateViolationException{TFailureReason}"/>.
        /// </summary>
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// <param name="innerException">
        /// The base exception.
        /// </param>
        /// <param name="failureReason">
        /// The specific reason for the domain state violation.
        /// </param>
        public DomainStateViolationException(string message, Exception innerException, TFailureReason failureReason)
            : base(message, innerException)
        {
            // The reason is copied into Data so that handlers catching plain Exception can still
            // read it. TFailureReason has no constraint, so a null reason is stored as a null
            // value.
            FailureReason = failureReason;
            Data.Add(nameof(FailureReason), failureReason);
        }

        /// <summary>
        /// Instantiates a new <see cref="DomainStateViolationException{TFailureReason}"/>.
        /// </summary>
        /// <param name="message">
        /// The exception message.
        /// </param>
        /// <param name="failureReason">
        /// The specific reason for the domain state violation.
        /// </param>
        public DomainStateViolationException(string message, TFailureReason failureReason) : base(message)
        {
            // This duplicates the storage in the inner-exception overload. Any change to how the
            // reason is recorded must be made in both constructors.
            FailureReason = failureReason;
            Data.Add(nameof(FailureReason), failureReason);
        }

        /// <summary>
        /// Instantiates a new <see cref="DomainStateViolationException{TFailureReason}"/> from serialized data.
        /// </summary>
        /// <param name="info">
        /// The serialization info.
        /// </param>
        /// <param name="context">
        /// The serialization context.
        /// </param>
        private DomainStateViolationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the specific reason for the domain state violation.
        /// </summary>
        public TFailureReason FailureReason { get; }
    }
}
