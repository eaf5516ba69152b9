using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Thrown when a Windows account cannot be resolved; carries the reason why.
    /// </summary>
    [Serializable]
    public class WindowsAccountResolutionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsAccountResolutionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public WindowsAccountResolutionException(string message, WindowsAccountResolutionFailureReason failureReason)
            : this(message, null, failureReason)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsAccountResolutionException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public WindowsAccountResolutionException(string message, Exception innerException, WindowsAccountResolutionFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsAccountResolutionException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected WindowsAccountResolutionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the reason of the failure.
        /// </summary>
        public WindowsAccountResolutionFailureReason FailureReason { get; }

        public override string ToString()
        {
            return string.Format("[{0}: Failure Reason='{1}'] {2}", GetType().Name, FailureReason, base.ToString());
        }
    }
}
