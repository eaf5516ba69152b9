using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Thrown when a claims transformation fails; carries the reason why.
    /// </summary>
    [Serializable]
    public class ClaimsTransformationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimsTransformationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public ClaimsTransformationException(string message, ClaimsTransformationFailureReason failureReason)
            : this(message, null, failureReason)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimsTransformationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public ClaimsTransformationException(string message, Exception innerException, ClaimsTransformationFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimsTransformationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected ClaimsTransformationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the reason of the failure.
        /// </summary>
        public ClaimsTransformationFailureReason FailureReason { get; }

        public override string ToString()
        {
            return string.Format("[{0}: Failure Reason='{1}'] {2}", GetType().Name, FailureReason, base.ToString());
        }
    }
}
