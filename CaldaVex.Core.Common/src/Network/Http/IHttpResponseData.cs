using System;
using System.Net;
using System.Net.Http.Headers;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// The response to an HTTP request; disposing it releases the connection.
    /// </summary>
    /// <typeparam name="T">The type of the response body.</typeparam>
    public interface IHttpResponseData<out T> : IDisposable
    {
        /// <summary>
        /// Gets the status code.
        /// </summary>
        HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Gets the reason phrase of the status line.
        /// </summary>
        string ReasonPhrase { get; }

        /// <summary>
        /// Gets the content type of the body, or null when the response names none.
        /// </summary>
        MediaTypeHeaderValue ContentType { get; }

        /// <summary>
        /// Gets the response headers.
        /// </summary>
        HttpResponseHeaders Headers { get; }

        /// <summary>
        /// Gets the body.
        /// </summary>
        T Data { get; }
    }
}
