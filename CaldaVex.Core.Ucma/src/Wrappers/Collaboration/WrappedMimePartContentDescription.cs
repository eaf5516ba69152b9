using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Net.Mime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Describes the contentType, the contentTransferEncoding, and the contents of the body of the
    /// Multipurpose Internet Mail Extension (MIME) part.
    /// </summary>
    public sealed class WrappedMimePartContentDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedMimePartContentDescription"/> class.
        /// </summary>
        /// <param name="contentType">The <see cref="ContentType"/> of the MIME part's body.</param>
        /// <param name="contentTransferEncoding">The transfer encoding of the MIME part message contents.</param>
        /// <param name="body">The contents of the body of the MIME part.</param>
        /// <exception cref="ArgumentNullException"><paramref name="contentType"/> is <see langword="null"/>.<br/>
        /// -or-<br/>
        /// <paramref name="contentTransferEncoding"/> is <see langword="null"/>.<br/>
        /// -or-<br/>
        /// <paramref name="body"/> is <see langword="null"/>.</exception>
        public WrappedMimePartContentDescription(ContentType contentType, string contentTransferEncoding, byte[] body)
        {
            // All three values are required, although an empty body array or an empty encoding
            // string is still allowed.
            AssertionHelper.NotNull(contentType, nameof(contentType));
            AssertionHelper.NotNull(contentTransferEncoding, nameof(contentTransferEncoding));
            AssertionHelper.NotNull(body, nameof(body));

            this.ContentType = contentType;
            this.ContentTransferEncoding = contentTransferEncoding;
            // The array is kept by reference behind IEnumerable<byte>, so a caller that later
            // changes the array also changes the body.
            this.Body = body;
        }

        /// <summary>
        /// Gets the <see cref="ContentType"/> of the MIME part's body.
        /// </summary>
        public ContentType ContentType { get; }

        /// <summary>
        /// Gets the transfer encoding of the MIME part message contents.
        /// </summary>
        public string ContentTransferEncoding { get; }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> of <see cref="byte"/> that represents the contents of the MIME part body.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> of <see cref="byte"/> that represents the contents of the MIME part body.
        /// </value>
        public IEnumerable<byte> Body { get; }
    }
}
