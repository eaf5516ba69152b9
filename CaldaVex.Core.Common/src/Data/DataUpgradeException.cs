using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Thrown when data cannot be upgraded; carries the reason why.
    /// </summary>
    /// <typeparam name="TFailureReason">The type of the failure reason.</typeparam>
    [Serializable]
    public class DataUpgradeException<TFailureReason> : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataUpgradeException{TFailureReason}"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public DataUpgradeException(string message, TFailureReason failureReason)
            : this(message, null, failureReason)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataUpgradeException{TFailureReason}"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public DataUpgradeException(string message, Exception innerException, TFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataUpgradeException{TFailureReason}"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected DataUpgradeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the reason of the failure.
        /// </summary>
        public TFailureReason FailureReason { get; }

        public override string ToString()
        {
            return "Failure Reason='" + FailureReason + "': " + base.ToString();
        }
    }
}
