using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Thrown when an Active Directory operation fails; carries the reason why.
    /// </summary>
    [Serializable]
    public class ActiveDirectoryException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public ActiveDirectoryException(string message, ActiveDirectoryFailureReason failureReason)
            : this(message, null, failureReason)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        /// <param name="failureReason">The reason of the failure.</param>
        public ActiveDirectoryException(string message, Exception innerException, ActiveDirectoryFailureReason failureReason)
            : base(message, innerException)
        {
            FailureReason = failureReason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected ActiveDirectoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the reason of the failure.
        /// </summary>
        public ActiveDirectoryFailureReason FailureReason { get; }

        public override string ToString()
        {
            return string.Format("[{0}: Failure Reason='{1}'] {2}", GetType().Name, FailureReason, base.ToString());
        }
    }
}
