using System;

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
        /// Gets the size limit in bytes.
        /// </summary>
        public long MaximumLength { get; }
    }
}
