using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// The response to an HTTP request over the <see cref="HttpResponseMessage"/> it was read from.
    /// </summary>
    /// <typeparam name="T">The type of the response body.</typeparam>
    public class HttpResponseData<T> : IHttpResponseData<T>
    {
        private readonly HttpResponseMessage responseMessage;
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(HttpResponseData<T>));

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpResponseData{T}"/> class.
        /// </summary>
        /// <param name="responseMessage">The response message; disposed with this instance.</param>
        /// <param name="data">The body.</param>
        public HttpResponseData(HttpResponseMessage responseMessage, T data)
        {
            AssertionHelper.NotNull(responseMessage, nameof(responseMessage));

            this.responseMessage = responseMessage;
            Data = data;
        }

        /// <inheritdoc />
        public HttpStatusCode StatusCode => this.responseMessage.StatusCode;

        /// <inheritdoc />
        public string ReasonPhrase => this.responseMessage.ReasonPhrase;

        /// <inheritdoc />
        public MediaTypeHeaderValue ContentType => this.responseMessage.Content?.Headers.ContentType;

        /// <inheritdoc />
        public HttpResponseHeaders Headers => this.responseMessage.Headers;

        /// <inheritdoc />
        public T Data { get; }

        /// <inheritdoc />
        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            (Data as IDisposable)?.Dispose();
            this.responseMessage.Dispose();
        }

        public override string ToString()
        {
            return string.Format("[HTTP Response: Status Code='{0}', Reason Phrase='{1}', Content Type='{2}']", (int)StatusCode, ReasonPhrase, ContentType);
        }
    }
}
