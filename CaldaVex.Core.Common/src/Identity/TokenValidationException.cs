using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Thrown when a security token is not valid; carries the reason why.
    /// </summary>
    [Serializable]
    public class TokenValidationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TokenValidationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public TokenValidationException(string message, TokenValidationFailureReason failureReason)
            : this(message, null, failureReason)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenValidationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public TokenValidationException(string message, Exception innerException, TokenValidationFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenValidationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected TokenValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the reason of the failure.
        /// </summary>
        public TokenValidationFailureReason FailureReason { get; }

        public override string ToString()
        {
            return string.Format("[{0}: Failure Reason='{1}'] {2}", GetType().Name, FailureReason, base.ToString());
        }
    }
}
