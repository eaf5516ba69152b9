using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// Sends HTTP requests and hands back their responses as streams.
    /// </summary>
    public interface IHttpClient : IDisposable
    {
        /// <summary>
        /// Sends a request whose body is read from a stream.
        /// </summary>
        /// <param name="requestData">The request.</param>
        /// <param name="cancellationToken">Cancels the request.</param>
        /// <returns>A task that completes with the response once its headers have arrived; the caller disposes it.</returns>
        /// <exception cref="HttpRequestException">Thrown when the request cannot be sent or the response cannot be received.</exception>
        /// <exception cref="TimeoutException">Thrown when the server does not answer in time.</exception>
        /// <exception cref="OperationCanceledException">Thrown when the request is canceled.</exception>
        Task<HttpStreamResponseData> SendRequestAsync(HttpPullStreamRequestData requestData, CancellationToken cancellationToken);

        /// <summary>
        /// Sends a request whose body is written by a callback.
        /// </summary>
        /// <typeparam name="TData">The type of the data the callback writes.</typeparam>
        /// <param name="requestData">The request.</param>
        /// <param name="cancellationToken">Cancels the request.</param>
        /// <returns>A task that completes with the response once its headers have arrived; the caller disposes it.</returns>
        /// <exception cref="HttpRequestException">Thrown when the request cannot be sent or the response cannot be received.</exception>
        /// <exception cref="TimeoutException">Thrown when the server does not answer in time.</exception>
        /// <exception cref="OperationCanceledException">Thrown when the request is canceled.</exception>
        Task<HttpStreamResponseData> SendRequestAsync<TData>(HttpPushStreamRequestData<TData> requestData, CancellationToken cancellationToken);

        /// <summary>
        /// Sets a header that every following request carries, replacing its former values.
        /// </summary>
        /// <param name="name">The header name.</param>
        /// <param name="values">The header values.</param>
        void AddOrUpdateDefaultRequestHeaders(string name, IEnumerable<string> values);
    }
}
