using System;
using System.IO;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Thrown when a stream cannot be read or processed, e.g. as it breaks off or is not in the expected format.
    /// </summary>
    [Serializable]
    public class StreamHandlingException : IOException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamHandlingException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public StreamHandlingException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamHandlingException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The exception that caused this one; may be null.</param>
        public StreamHandlingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamHandlingException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected StreamHandlingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
