using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Thrown when the membership of a local group cannot be read or changed.
    /// </summary>
    [Serializable]
    public class LocalGroupManagementException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalGroupManagementException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public LocalGroupManagementException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalGroupManagementException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        public LocalGroupManagementException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalGroupManagementException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected LocalGroupManagementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
