using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// An HTTP request whose body is read from a stream when the request is sent.
    /// </summary>
    public sealed class HttpPullStreamRequestData : HttpRequestData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpPullStreamRequestData"/> class.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="uri">The address.</param>
        /// <param name="headers">The headers sent with the request.</param>
        /// <param name="data">The stream the body is read from; null for no body. The caller keeps ownership.</param>
        /// <param name="contentType">The content type of the body; may be null.</param>
        public HttpPullStreamRequestData(HttpMethod method, Uri uri, Dictionary<string, string> headers, Stream data, MediaTypeHeaderValue contentType)
            : base(method, uri, headers, contentType)
        {
            Data = data;
        }

        /// <summary>
        /// Gets the stream the body is read from; null for no body.
        /// </summary>
        public Stream Data { get; }

        /// <inheritdoc />
        internal override HttpContent CreateContent()
        {
            return Data == null ? null : new NonDisposingStreamContent(Data);
        }

        /// <summary>
        /// Stream content that leaves the stream open, since the caller owns it.
        /// </summary>
        private sealed class NonDisposingStreamContent : StreamContent
        {
            public NonDisposingStreamContent(Stream stream)
                : base(new NonClosingStream(stream))
            {
            }
        }

        /// <summary>
        /// A stream that forwards everything to another stream but does not close it.
        /// </summary>
        private sealed class NonClosingStream : Stream
        {
            private readonly Stream inner;

            public NonClosingStream(Stream inner)
            {
                this.inner = inner;
            }

            public override bool CanRead => this.inner.CanRead;

            public override bool CanSeek => this.inner.CanSeek;

            public override bool CanWrite => false;

            public override long Length => this.inner.Length;

            public override long Position
            {
                get => this.inner.Position;
                set => this.inner.Position = value;
            }

            public override void Flush()
            {
            }

            public override int Read(byte[] buffer, int offset, int count) => this.inner.Read(buffer, offset, count);

            public override System.Threading.Tasks.Task<int> ReadAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken) => this.inner.ReadAsync(buffer, offset, count, cancellationToken);

            public override long Seek(long offset, SeekOrigin origin) => this.inner.Seek(offset, origin);

            public override void SetLength(long value) => throw new NotSupportedException();

            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
