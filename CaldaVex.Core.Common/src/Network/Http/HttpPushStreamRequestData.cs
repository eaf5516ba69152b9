using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// An HTTP request whose body is written to the request stream by a callback when the request is sent.
    /// </summary>
    /// <typeparam name="T">The type of the data the callback writes.</typeparam>
    public sealed class HttpPushStreamRequestData<T> : HttpRequestData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpPushStreamRequestData{T}"/> class.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="uri">The address.</param>
        /// <param name="headers">The headers sent with the request.</param>
        /// <param name="writeFunc">Writes the data to the request stream.</param>
        /// <param name="contentType">The content type of the body.</param>
        /// <param name="data">The data the callback writes.</param>
        public HttpPushStreamRequestData(HttpMethod method, Uri uri, Dictionary<string, string> headers, Func<Stream, T, Task> writeFunc, MediaTypeHeaderValue contentType, T data)
            : base(method, uri, headers, contentType)
        {
            AssertionHelper.NotNull(writeFunc, nameof(writeFunc));

            WriteFunc = writeFunc;
            Data = data;
        }

        /// <summary>
        /// Gets the callback that writes the data to the request stream.
        /// </summary>
        public Func<Stream, T, Task> WriteFunc { get; }

        /// <summary>
        /// Gets the data the callback writes.
        /// </summary>
        public T Data { get; }

        /// <inheritdoc />
        internal override HttpContent CreateContent()
        {
            return new PushStreamContent(this);
        }

        /// <summary>
        /// Content that the callback writes, sent chunked as its length is not known beforehand.
        /// </summary>
        private sealed class PushStreamContent : HttpContent
        {
            private readonly HttpPushStreamRequestData<T> requestData;

            public PushStreamContent(HttpPushStreamRequestData<T> requestData)
            {
                this.requestData = requestData;
            }

            protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                return this.requestData.WriteFunc(stream, this.requestData.Data);
            }

            protected override bool TryComputeLength(out long length)
            {
                length = -1;
                return false;
            }
        }
    }
}
