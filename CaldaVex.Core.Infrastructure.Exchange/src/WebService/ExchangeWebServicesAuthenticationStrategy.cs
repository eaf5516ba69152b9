using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using ConnectingSIDType = CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ConnectingSIDType;
using FullExchangePortTypeClient = CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortTypeClient;
using PrimarySmtpAddressType = CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.PrimarySmtpAddressType;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Implements the standard Exchange Server Web Services authentication strategy.
    /// This strategy relies on the impersonation header being set correctly on the request for the Web Service client.
    /// </summary>
    public sealed class ExchangeWebServicesAuthenticationStrategy : IExchangeWebServicesAuthenticationStrategy
    {
        private ExchangeImpersonationType impersonationType;

        /// <summary>
        /// Gets the impersonation type.
        /// </summary>
        public ExchangeImpersonationType ImpersonationType
        {
            get
            {
                // Null here means Initialize has not run. Callers get an exception rather than a
                // request sent without impersonation.
                if (impersonationType == null)
                {
                    throw new InvalidOperationException(
                        "Unable get to get impersonation type for Exchange Web Services request as the authentication strategy has not been initialized.");
                }

                return impersonationType;
            }
        }

        /// <summary>
        /// Initializes the strategy.
        /// </summary>
        /// <param name="userEmailAddress">The email address of the email wishing to connect to the desired mailbox.</param>
        /// <param name="exchangeServicesUrl">The URL of the desired mailbox.</param>
        public void Initialize(string userEmailAddress, string exchangeServicesUrl)
        {
            AssertionHelper.NotNullOrEmpty(userEmailAddress, nameof(userEmailAddress));
            AssertionHelper.NotNullOrEmpty(exchangeServicesUrl, nameof(exchangeServicesUrl));

            // The caller is identified by primary SMTP address. The services URL is validated but
            // not stored.
            impersonationType = new ExchangeImpersonationType
            {
                ConnectingSID = new ConnectingSIDType
                {
                    Item = new PrimarySmtpAddressType
                    {
                        Value = userEmailAddress,
                    },
                },
            };
        }

        /// <summary>
        /// Executes the given operation on the Exchange Web Services client.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="ewsServiceClient">The Exchange Web Serivces client on which the operation needs executing.</param>
        /// <param name="operation">A delegate to the operation to perform using the client.</param>
        /// <returns>The result of the operation.</returns>
        public Task<TResult> ExecuteAsync<TResult>(FullExchangePortTypeClient ewsServiceClient, Func<Task<TResult>> operation)
        {
            AssertionHelper.NotNull(ewsServiceClient, nameof(ewsServiceClient));
            AssertionHelper.NotNull(operation, nameof(operation));

            // Authentication travels in ImpersonationType, which the caller places on the request.
            // This method only runs the operation.
            return operation();
        }

        /// <summary>
        /// Executes the given operation on the HTTP Client.
        /// </summary>
        /// <param name="httpClient">The HTTP client.</param>
        /// <param name="operation">A delegate to the operation to perform using the HTTP client.</param>
        /// <returns>The result of the operation.</returns>
        public async Task<HttpStreamResponseData> ExecuteAsync(IHttpClient httpClient, Func<Task<HttpStreamResponseData>> operation)
        {
            AssertionHelper.NotNull(httpClient, nameof(httpClient));
            AssertionHelper.NotNull(operation, nameof(operation));

            // The HTTP path adds no headers at all; the client must already be set up to
            // authenticate.
            return await operation();
        }
    }
}
