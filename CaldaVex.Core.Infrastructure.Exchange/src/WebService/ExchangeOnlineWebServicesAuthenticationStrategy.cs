using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using FullExchangePortTypeClient = CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortTypeClient;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Implements an authentication strategy for Exchange Online Web Services which uses a bearer token.
    /// Because this requires a token with specific permissions, Exchange Hybrid needs to be used as different permissions are required.
    /// </summary>
    public sealed class ExchangeOnlineWebServicesAuthenticationStrategy : IExchangeWebServicesAuthenticationStrategy
    {
        private readonly IExchangeWebServicesTokenProvider tokenProvider;
        /// <summary>
        /// Both fields stay null until Initialize succeeds, which is what the execute methods
        /// check.
        /// </summary>
        private string exchangeServicesRootUrl;
        private string emailAddress;

        /// <summary>
        /// Initializes an instance of the ExchangeOnlineWebServicesAuthenticationStrategy class.
        /// </summary>
        /// <param name="tokenProvider">The provider of bearer tokens.</param>
        public ExchangeOnlineWebServicesAuthenticationStrategy(IExchangeWebServicesTokenProvider tokenProvider)
        {
            AssertionHelper.NotNull(tokenProvider, nameof(tokenProvider));

            this.tokenProvider = tokenProvider;
        }

        /// <summary>
        /// Gets the impersonation type.
        /// This is not supported when using bearer tokens for authentication.
        /// </summary>
        public ExchangeImpersonationType ImpersonationType => null;

        /// <summary>
        /// Initializes the strategy.
        /// </summary>
        /// <param name="userEmailAddress">The email address of the email wishing to connect to the desired mailbox.</param>
        /// <param name="exchangeServicesUrl">The URL of the desired mailbox.</param>
        public void Initialize(string userEmailAddress, string exchangeServicesUrl)
        {
            AssertionHelper.NotNullOrEmpty(userEmailAddress, nameof(userEmailAddress));
            AssertionHelper.NotNullOrEmpty(exchangeServicesUrl, nameof(exchangeServicesUrl));

            emailAddress = userEmailAddress;

            var url = new Uri(exchangeServicesUrl);

            exchangeServicesRootUrl = url.Scheme + Uri.SchemeDelimiter + url.Host;
        }

        /// <summary>
        /// Executes the given operation with Exchange Online Web Services authentication.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="ewsServiceClient">The Exchange Web Serivces client on which the operation needs executing.</param>
        /// <param name="operation">A delegate to the operation to perform using the proxy.</param>
        /// <returns>The result of the operation.</returns>
        public async Task<TResult> ExecuteAsync<TResult>(FullExchangePortTypeClient ewsServiceClient, Func<Task<TResult>> operation)
        {
            AssertionHelper.NotNull(ewsServiceClient, nameof(ewsServiceClient));
            AssertionHelper.NotNull(operation, nameof(operation));

            if (emailAddress == null || exchangeServicesRootUrl == null)
            {
                throw new InvalidOperationException(
                    "Unable to execute operation for Exchange Online Web Services as the authentication strategy has not been initialized.");
            }

            string token;
            Task<TResult> operationTask;

            try
            {
                // No token is cached in this class; every call asks the provider again.
                token = await tokenProvider.GetTokenAsync(exchangeServicesRootUrl);
            }

            catch (ExchangeWebServicesTokenResolutionException e)
            {
                throw new WrappedExchangeOperationException(
                     "Unable to execute operation for Exchange Online Web Services as the authentication token could not be acquired. See inner exception for details.",
                     e);
            }

            // The scope applies the headers only to messages started inside it. The await stays
            // outside because the scope must be disposed on the thread that created it.
            using (new System.ServiceModel.OperationContextScope(ewsServiceClient.InnerChannel))
            {
                System.ServiceModel.OperationContext.Current.OutgoingMessageProperties[System.ServiceModel.Channels.HttpRequestMessageProperty.Name] =
                    new System.ServiceModel.Channels.HttpRequestMessageProperty
                    {
                        Headers =
                        {
                            { "Authorization", $"Bearer {token}" },
                            { "X-AnchorMailbox", emailAddress },
                        },
                    };

                operationTask = operation();
            }

            return await operationTask;
        }

        /// <summary>
        /// Executes the given operation with Exchange Online Web Services authentication.
        /// </summary>
        /// <param name="httpClient">The HTTP client on which the operation needs executing.</param>
        /// <param name="operation">A delegate to the operation to perform using the HTTP client.</param>
        /// <returns>The result of the operation.</returns>
        public async Task<HttpStreamResponseData> ExecuteAsync(IHttpClient httpClient, Func<Task<HttpStreamResponseData>> operation)
        {
            AssertionHelper.NotNull(httpClient, nameof(httpClient));
            AssertionHelper.NotNull(operation, nameof(operation));

            if (emailAddress == null || exchangeServicesRootUrl == null)
            {
                throw new InvalidOperationException(
                    "Unable to execute operation for Exchange Online Web Services as the authentication strategy has not been initialized.");
            }

            string token;

            try
            {
                token = await tokenProvider.GetTokenAsync(exchangeServicesRootUrl);
            }

            catch (ExchangeWebServicesTokenResolutionException e)
            {
                throw new WrappedExchangeOperationException(
                    "Unable to execute operation for Exchange Online Web Services as the authentication token could not be acquired. See inner exception for details.", 
                    e);
            }

            // These are default headers on the supplied client, so they stay on its later
            // requests. Unlike the hybrid strategy, there is no refresh on 403.
            httpClient.AddOrUpdateDefaultRequestHeaders("Authorization", EnumerableUtilities.CreateEnumerable($"Bearer {token}"));
            httpClient.AddOrUpdateDefaultRequestHeaders("X-AnchorMailbox", EnumerableUtilities.CreateEnumerable(emailAddress));

            return await operation();
        }
    }
}
