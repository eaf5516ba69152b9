using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Wcf
{
    /// <summary>
    /// Thrown when a WCF request fails; carries the reason why and the WCF exception as the inner exception.
    /// </summary>
    [Serializable]
    public class WcfRequestException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WcfRequestException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public WcfRequestException(string message, Exception innerException, WcfRequestFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WcfRequestException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected WcfRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the reason of the failure.
        /// </summary>
        public WcfRequestFailureReason FailureReason { get; }

        public override string ToString()
        {
            return string.Format("[{0}: Failure Reason='{1}'] {2}", GetType().Name, FailureReason, base.ToString());
        }
    }
}
