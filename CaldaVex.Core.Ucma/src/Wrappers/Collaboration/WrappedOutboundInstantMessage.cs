using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Represents an outgoing message that is part of an instant messaging conversation
    /// </summary>
    public sealed class WrappedOutboundInstantMessage : IWrappedOutboundInstantMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedOutboundInstantMessage"/> class.
        /// </summary>
        /// <param name="contentType">The content type of this message.</param>
        /// <param name="message">The plain Text version of the message body.</param>
        /// <exception cref="ArgumentNullException"><paramref name="contentType"/> is <see langword="null"/>.<br/>
        /// -or-<br/>
        /// <paramref name="message"/> is <see langword="null"/>.</exception>
        public WrappedOutboundInstantMessage(ContentType contentType, byte[] message)
        {
            // Both values are required; an empty message array is allowed.
            AssertionHelper.NotNull(contentType, nameof(contentType));
            AssertionHelper.NotNull(message, nameof(message));

            this.ContentType = contentType;
            this.Message = message;
        }

        /// <summary>
        /// Gets the Multipurpose Internet Mail Extensions (MIME) content type of the <see cref="Message"/>.
        /// </summary>
        /// <value>
        /// A <see cref="ContentType"/> describing the MIME content type of the <see cref="Message" />.
        /// </value>
        public ContentType ContentType { get; }

        /// <summary>
        /// Gets the message body of the outbound instant message.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> instance or sequence of bytes containing the message body of the outbound instant message.
        /// </value>
        public IEnumerable<byte> Message { get; }

        /// <summary>
        /// Retrieves the hash code for the instant message body.
        /// </summary>
        /// <returns>The hash code for the instance.</returns>
        public override int GetHashCode()
        {
            // The content type and the body both feed the hash, so the same bytes sent with a
            // different content type hash differently.
            HashCodeBuilder codeBuilder = new HashCodeBuilder();

            // Return the hash code.
            return codeBuilder.AddItems(this.ContentType, this.Message)
                .Result;
        }

        /// <summary>
        /// Retrieves a formatted string containing the sequence length of
        /// the message body.
        /// </summary>
        /// <returns>A <see cref="string"/> containing message body as it's sequence length.</returns>
        public override string ToString()
        {
            // Only the byte count is logged, never the message content.
            return string.Format("[Message: ContentType='{0}', Message Length Bytes='{1}]", this.ContentType, this.Message.Count());
        }
    }
}
