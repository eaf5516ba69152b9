using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.StreamHandling;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Sends raw SOAP requests to Exchange Web Services through an <see cref="IHttpClient"/>,
    /// authenticated by an <see cref="IExchangeWebServicesAuthenticationStrategy"/>, and returns
    /// the response body as text.
    /// </summary>
    public sealed class ExchangeHttpClient : IExchangeHttpClient
    {
        private static readonly MediaTypeHeaderValue SoapContentType = MediaTypeHeaderValue.Parse(@"text/xml; charset=utf-8");

        private readonly IHttpClient httpClient;
        private readonly IExchangeWebServicesAuthenticationStrategy authenticationStrategy;
        private readonly IAsyncStreamReader streamReader;

        /// <summary>
        /// Initialises a new instance of the <see cref="ExchangeHttpClient"/> class.
        /// </summary>
        /// <param name="httpClient">The HTTP client that sends the requests.</param>
        /// <param name="authenticationStrategy">The strategy that authenticates the requests.</param>
        /// <param name="streamReader">The reader for the response bodies.</param>
        public ExchangeHttpClient(IHttpClient httpClient, IExchangeWebServicesAuthenticationStrategy authenticationStrategy, IAsyncStreamReader streamReader)
        {
            AssertionHelper.NotNull(httpClient, nameof(httpClient));
            AssertionHelper.NotNull(authenticationStrategy, nameof(authenticationStrategy));
            AssertionHelper.NotNull(streamReader, nameof(streamReader));

            this.httpClient = httpClient;
            this.authenticationStrategy = authenticationStrategy;
            this.streamReader = streamReader;
        }

        /// <summary>
        /// Sends a SOAP request whose body is written by the given function and returns the
        /// response body.
        /// </summary>
        public Task<string> SendRequestAsync<TData>(string ewsUrl, HttpMethod httpMethod, Func<Stream, TData, Task> writeFunc, TData data, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNullOrEmpty(ewsUrl, nameof(ewsUrl));
            AssertionHelper.NotNull(httpMethod, nameof(httpMethod));
            AssertionHelper.NotNull(writeFunc, nameof(writeFunc));

            var request = new HttpPushStreamRequestData<TData>(httpMethod, new Uri(ewsUrl), new Dictionary<string, string>(), writeFunc, SoapContentType, data);

            return this.DoSendRequestAsync(ewsUrl, () => this.httpClient.SendRequestAsync(request, cancellationToken));
        }

        /// <summary>
        /// Sends a SOAP request with the given body and returns the response body.
        /// </summary>
        public Task<string> SendRequestAsync(string ewsUrl, HttpMethod httpMethod, Stream data, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNullOrEmpty(ewsUrl, nameof(ewsUrl));
            AssertionHelper.NotNull(httpMethod, nameof(httpMethod));
            AssertionHelper.NotNull(data, nameof(data));

            var request = new HttpPullStreamRequestData(httpMethod, new Uri(ewsUrl), new Dictionary<string, string>(), data, SoapContentType);

            return this.DoSendRequestAsync(ewsUrl, () => this.httpClient.SendRequestAsync(request, cancellationToken));
        }

        public Task<HttpStreamResponseData> SendRequestAsync(HttpPullStreamRequestData requestData, CancellationToken cancellationToken)
        {
            return this.authenticationStrategy.ExecuteAsync(this.httpClient, () => this.httpClient.SendRequestAsync(requestData, cancellationToken));
        }

        public Task<HttpStreamResponseData> SendRequestAsync<TData>(HttpPushStreamRequestData<TData> requestData, CancellationToken cancellationToken)
        {
            return this.authenticationStrategy.ExecuteAsync(this.httpClient, () => this.httpClient.SendRequestAsync(requestData, cancellationToken));
        }

        public void AddOrUpdateDefaultRequestHeaders(string name, IEnumerable<string> values)
        {
            this.httpClient.AddOrUpdateDefaultRequestHeaders(name, values);
        }

        /// <summary>
        /// The wrapped HTTP client is owned by the caller and is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Exchange answers SOAP faults and error responses with an error status code and a SOAP
        /// body, so the body is returned whatever the status code; callers interpret it.
        /// </summary>
        private async Task<string> DoSendRequestAsync(string ewsUrl, Func<Task<HttpStreamResponseData>> sendRequest)
        {
            HttpStreamResponseData response;

            try
            {
                response = await this.authenticationStrategy.ExecuteAsync(this.httpClient, sendRequest);
            }
            catch (Common.Network.Http.HttpRequestException e)
            {
                throw new ExchangeRequestException($"Failed to send the request to Exchange Web Services at '{ewsUrl}'. See the inner exception for details.", ExchangeRequestFailureReason.Infrastructure, null, e);
            }

            using (response)
            {
                Logger.Verbose("Received response with status code '{0}' from Exchange Web Services at '{1}'.", response.StatusCode, ewsUrl);

                try
                {
                    return await this.streamReader.ReadToEndAsync(response.Data, Encoding.UTF8, false, false);
                }
                catch (StreamHandlingException e)
                {
                    throw new ExchangeRequestException($"Failed to read the response from Exchange Web Services at '{ewsUrl}'. See the inner exception for details.", ExchangeRequestFailureReason.InvalidResponse, null, e);
                }
            }
        }
    }
}
