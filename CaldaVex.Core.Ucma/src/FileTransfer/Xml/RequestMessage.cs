using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides a base implementation for a file transfer request message.
    /// </summary>
    public class RequestMessage : AbstractMessage
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="RequestMessage"/> class.
        /// </summary>
        /// <param name="requestId">
        /// The unique request identifier of the message.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="requestId"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="requestId"/> is <see cref="string.Empty"/>.
        /// </exception>
        public RequestMessage(string requestId)
        {
            // Every request subclass inherits this check, so an empty requestId attribute in
            // parsed XML raises ArgumentException rather than SerializationException.
            AssertionHelper.NotNullOrEmpty(requestId, nameof(requestId));

            RequestId = requestId;
        }

        /// <summary>
        /// Gets the unique request identifier.
        /// </summary>
        public string RequestId { get; }
    }
}
