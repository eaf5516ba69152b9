using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Thrown when a process cannot be started.
    /// </summary>
    [Serializable]
    public class ProcessException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one.</param>
        public ProcessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected ProcessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
