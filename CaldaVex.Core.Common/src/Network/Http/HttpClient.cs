using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Network.Http
{
    /// <summary>
    /// Sends HTTP requests through <see cref="System.Net.Http.HttpClient"/>; responses are handed back as soon as their
    /// headers arrive, with the body as a stream.
    /// </summary>
    public sealed class HttpClient : IHttpClient
    {
        /// <summary>
        /// The time a request may take until the response headers arrive.
        /// </summary>
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(100);

        private readonly System.Net.Http.HttpClient client;
        private readonly ConcurrentDictionary<string, IReadOnlyList<string>> defaultRequestHeaders = new ConcurrentDictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(HttpClient));
        private readonly bool useDefaultCredentials;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpClient"/> class that sends requests without credentials.
        /// </summary>
        public HttpClient()
            : this(false, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpClient"/> class.
        /// </summary>
        /// <param name="useDefaultCredentials">Whether requests authenticate with the credentials of the process (Negotiate/NTLM).</param>
        /// <param name="preAuthenticate">Whether the authorization is sent with each request once a server has asked for it.</param>
        public HttpClient(bool useDefaultCredentials, bool preAuthenticate)
        {
            this.useDefaultCredentials = useDefaultCredentials;

            HttpClientHandler handler = new HttpClientHandler
            {
                UseDefaultCredentials = useDefaultCredentials,
                PreAuthenticate = preAuthenticate,
                AllowAutoRedirect = false,
                UseCookies = false
            };

            this.client = new System.Net.Http.HttpClient(handler, true) { Timeout = DefaultTimeout };
        }

        /// <inheritdoc />
        public Task<HttpStreamResponseData> SendRequestAsync(HttpPullStreamRequestData requestData, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(requestData, nameof(requestData));

            return SendAsync(requestData, cancellationToken);
        }

        /// <inheritdoc />
        public Task<HttpStreamResponseData> SendRequestAsync<TData>(HttpPushStreamRequestData<TData> requestData, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(requestData, nameof(requestData));

            return SendAsync(requestData, cancellationToken);
        }

        /// <inheritdoc />
        public void AddOrUpdateDefaultRequestHeaders(string name, IEnumerable<string> values)
        {
            AssertionHelper.NotNullOrEmpty(name, nameof(name));
            AssertionHelper.NotNull(values, nameof(values));

            this.defaultRequestHeaders[name] = values.ToList();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (this.disposalFlag.TrySet())
            {
                this.client.Dispose();
            }
        }

        public override string ToString()
        {
            return string.Format("[HTTP Client: Use Default Credentials='{0}']", this.useDefaultCredentials);
        }

        private async Task<HttpStreamResponseData> SendAsync(HttpRequestData requestData, CancellationToken cancellationToken)
        {
            this.disposalFlag.AssertNotDisposed("Cannot send a request with a disposed HTTP client.");

            HttpRequestMessage request = new HttpRequestMessage(requestData.Method, requestData.Uri) { Content = requestData.CreateContent() };

            if (request.Content != null && requestData.ContentType != null)
            {
                request.Content.Headers.ContentType = requestData.ContentType;
            }

            foreach (KeyValuePair<string, IReadOnlyList<string>> header in this.defaultRequestHeaders)
            {
                AddHeader(request, header.Key, header.Value);
            }

            foreach (KeyValuePair<string, string> header in requestData.Headers)
            {
                AddHeader(request, header.Key, new[] { header.Value });
            }

            Logger.Verbose("Sending HTTP request '{0}' through client '{1}'.", requestData, this);

            HttpResponseMessage response;

            try
            {
                response = await this.client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException exception) when (!cancellationToken.IsCancellationRequested)
            {
                // HttpClient reports its own timeout as a cancellation that nobody asked for.
                request.Dispose();
                throw new TimeoutException(string.Format("The HTTP request '{0}' timed out.", requestData), exception);
            }
            catch (Exception exception) when (exception is System.Net.Http.HttpRequestException || exception is WebException || exception is IOException)
            {
                request.Dispose();
                throw new HttpRequestException(string.Format("Could not send the HTTP request '{0}'.", requestData), exception);
            }

            Stream data;

            try
            {
                data = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
            catch (Exception exception) when (exception is System.Net.Http.HttpRequestException || exception is WebException || exception is IOException)
            {
                response.Dispose();
                throw new HttpRequestException(string.Format("Could not receive the response to HTTP request '{0}'.", requestData), exception);
            }

            Logger.Verbose("Received HTTP response with status code '{0}' to request '{1}'.", (int)response.StatusCode, requestData);

            return new HttpStreamResponseData(response, data);
        }

        private static void AddHeader(HttpRequestMessage request, string name, IEnumerable<string> values)
        {
            // Content headers (e.g. Content-Language) belong to the content; all others to the request.
            if (!request.Headers.TryAddWithoutValidation(name, values) && request.Content != null)
            {
                request.Content.Headers.Remove(name);
                request.Content.Headers.TryAddWithoutValidation(name, values);
            }
        }
    }
}
