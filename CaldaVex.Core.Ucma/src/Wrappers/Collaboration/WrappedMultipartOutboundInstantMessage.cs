using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Represents a multipart message in rich text format (RTF), HTML format, and plain text format
    /// that is either incoming or outgoing and is part of an instant messaging conversation
    /// </summary>
    public sealed class WrappedMultipartOutboundInstantMessage : IWrappedOutboundInstantMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedMultipartOutboundInstantMessage"/> class.
        /// </summary>
        /// <param name="textMessage">The plain text encoding of the message.</param>
        /// <param name="rtfMessage">The rich text encoding of the message.</param>
        /// <param name="htmlMessage">The HTML encoding of the message.</param>
        /// <exception cref="ArgumentNullException"><paramref name="textMessage"/> is <see langword="null"/>.<br/>
        /// -or-<br/>
        /// <paramref name="rtfMessage"/> is <see langword="null"/>.<br/>
        /// -or-<br/>
        /// <paramref name="htmlMessage"/> is <see langword="null"/>.</exception>
        public WrappedMultipartOutboundInstantMessage(byte[] textMessage, byte[] rtfMessage, byte[] htmlMessage)
        {
            // All three encodings must be non-null; a missing format is passed as an empty array,
            // which gives the length-zero case described in the property comments.
            AssertionHelper.NotNull(textMessage, nameof(textMessage));
            AssertionHelper.NotNull(rtfMessage, nameof(rtfMessage));
            AssertionHelper.NotNull(htmlMessage, nameof(htmlMessage));

            this.TextMessage = textMessage;
            this.RtfMessage = rtfMessage;
            // The arrays are not copied, so changing one after construction alters both the
            // message content and its hash.
            this.HtmlMessage = htmlMessage;
        }

        /// <summary>
        /// Gets the plain text encoding of the message.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> of <see cref="Byte"/> that represents the plain text encoding of the message if it exists;
        /// otherwise <see cref="IEnumerable{T}"/> of length zero that represents the plain text encoding of the message.
        /// </value>
        public IEnumerable<byte> TextMessage { get; }

        /// <summary>
        /// Gets the rich text encoding of the message.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> instance that represents the rich text encoding of the message if it exists;
        /// otherwise an <see cref="IEnumerable{T}"/> of length zero that represents the rich text encoding of
        /// the message body if it exists.
        /// </value>
        public IEnumerable<byte> RtfMessage { get; }

        /// <summary>
        /// Gets the HTML encoding of the message.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> instance that represents the HTML encoding of the message if it exists;
        /// otherwise an <see cref="IEnumerable{T}"/> of length zero that represents the HTML encoding of
        /// the message body if it exists.
        /// </value>
        public IEnumerable<byte> HtmlMessage { get; }

        /// <summary>
        /// Retrieves the hash code for the instant message body.
        /// </summary>
        /// <returns>The hash code for RTF, plain text and HTML representation of the instance.</returns>
        public override int GetHashCode()
        {
            // A new builder is created on each call, so the hash is recomputed every time and is
            // never cached.
            HashCodeBuilder codeBuilder = new HashCodeBuilder();

            // Rich Text Format precedes Plain information.
            return codeBuilder.AddItems(this.RtfMessage, this.TextMessage, this.HtmlMessage)
                              .Result;
        }

        /// <summary>
        /// Retrieves a formatted string containing the sequence length of
        /// the RTF, Text, and HTML messages.
        /// </summary>
        /// <returns>A <see cref="string"/> containing RTF, Text, and HTML messages as their sequence length.</returns>
        public override string ToString()
        {
            // Count() walks each sequence, and the three counts appear in the order RTF, text,
            // HTML, which matches the order used for the hash.
            return string.Format("[Message: RTF Message Length Bytes='{0}', Text Message Length Bytes='{1}', HTML Message Length Bytes='{2}']", this.RtfMessage.Count(), this.TextMessage.Count(), this.HtmlMessage.Count());
        }
    }
}
