using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Thrown when more data is read from a stream than its size limit allows.
    /// </summary>
    [Serializable]
    public class StreamHandlingSizeExceededException : StreamHandlingException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamHandlingSizeExceededException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="maximumLength">The size limit in bytes.</param>
        public StreamHandlingSizeExceededException(string message, long maximumLength)
            : base(message)
        {
            MaximumLength = maximumLength;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamHandlingSizeExceededException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected StreamHandlingSizeExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the size limit in bytes.
        /// </summary>
        public long MaximumLength { get; }
    }
}
