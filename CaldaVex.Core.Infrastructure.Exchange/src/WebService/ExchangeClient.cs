using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Wcf;
using Reference = CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Defines a contract for an exchange http client.
    /// </summary>
    public interface IExchangeHttpClient : IHttpClient, IDisposable
    {
        /// <summary>
        /// Sends a request whose body is written by the specified function.
        /// </summary>
        /// <typeparam name="TData">The type of the data to write.</typeparam>
        /// <param name="ewsUrl">The Exchange web services URL.</param>
        /// <param name="httpMethod">The http method.</param>
        /// <param name="writeFunc">The function that writes the data to the request stream.</param>
        /// <param name="data">The data to write.</param>
        /// <param name="cancellationToken">A cancellation token.</param>
        /// <returns>The response content.</returns>
        Task<string> SendRequestAsync<TData>(string ewsUrl, HttpMethod httpMethod, Func<Stream, TData, Task> writeFunc,
            TData data, CancellationToken cancellationToken);

        /// <summary>
        /// Sends a request with the specified stream as its body.
        /// </summary>
        /// <param name="ewsUrl">The Exchange web services URL.</param>
        /// <param name="httpMethod">The http method.</param>
        /// <param name="data">The request body.</param>
        /// <param name="cancellationToken">A cancellation token.</param>
        /// <returns>The response content.</returns>
        Task<string> SendRequestAsync(
            string ewsUrl,
            HttpMethod httpMethod,
            Stream data,
            CancellationToken cancellationToken);
    }

    /// <summary>
    /// Defines a contract for retrieving OAuth tokens for Exchange hybrid servers.
    /// </summary>
    public interface IExchangeHybridWebServicesTokenProvider
    {
        /// <summary>
        /// Gets an exchange OAuth token.
        /// </summary>
        /// <param name="smtpAddress">The email address of the Exchange user.</param>
        /// <returns>An Exchange token.</returns>
        Task<ExchangeToken> GetTokenAsync(string smtpAddress);
    }

    /// <summary>
    /// Defines a strategy for generating the SOAP request message that will be send to the
    /// Exchange web services request.
    /// </summary>
    public interface IExchangeWebServicesAuthenticationStrategy
    {
        /// <summary>
        /// Exposes the impersonation type for the specified Exchange web services strategy.
        /// </summary>
        Reference.ExchangeImpersonationType ImpersonationType { get; }

        /// <summary>
        /// Initializes the authentication strategy.
        /// </summary>
        /// <param name="userEmailAddress">The email address of the user.</param>
        /// <param name="exchangeServicesUrl">The URL to access the Exchange web services on.</param>
        void Initialize(string userEmailAddress, string exchangeServicesUrl);

        /// <summary>
        /// Executes an operation on an Exchange client.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="ewsServiceClient">The Exchange service client.</param>
        /// <param name="operation">The operation.</param>
        /// <returns>The result of the operation.</returns>
        Task<TResult> ExecuteAsync<TResult>(
            Reference.ExchangeServicePortTypeClient ewsServiceClient,
            Func<Task<TResult>> operation);

        /// <summary>
        /// Executes an operation on an Exchange client.
        /// </summary>
        /// <param name="httpClient">The client.</param>
        /// <param name="operation">The operation.</param>
        /// <returns>The result of the operation.</returns>
        Task<HttpStreamResponseData> ExecuteAsync(IHttpClient httpClient, Func<Task<HttpStreamResponseData>> operation);
    }

    /// <summary>
    /// Defines a strategy for generating the SOAP request message that will be send to the
    /// Exchange web services request.
    /// </summary>
    internal interface IExchangeWebServicesHeadersStrategy
    {
        /// <summary>
        /// Initializes the authentication strategy.
        /// </summary>
        /// <param name="emailAddress">The email address of the user.</param>
        void Initialize(string emailAddress);

        /// <summary>
        /// Executes an operation on an Exchange client.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="ewsServiceClient">The Exchange service client.</param>
        /// <param name="operation">The operation.</param>
        /// <param name="operationId">A description of the operation.</param>
        /// <returns>The result of the operation.</returns>
        Task<ExchangeResponse<TResult>> ExecuteAsync<TResult>(
            Reference.ExchangeServicePortTypeClient ewsServiceClient,
            Func<Task<TResult>> operation,
            string operationId);
    }

    /// <summary>
    /// Defines a contract for retrieving OAuth tokens for Exchange on-premises servers.
    /// </summary>
    public interface IExchangeWebServicesTokenProvider
    {
        /// <summary>
        /// Gets an Exchange WS OAuth token.
        /// </summary>
        /// <param name="exchangeServicesRootUrl">The URL of the Exchange web services root url.</param>
        Task<string> GetTokenAsync(string exchangeServicesRootUrl);
    }
}
