/*
 * Authenticates Exchange Web Services calls for a hybrid mailbox by attaching a bearer token and
 * an X-AnchorMailbox header carrying the user's address, either to a WCF service client or to an
 * HTTP client. Initialize must run first to store the address. Each ExecuteAsync then fetches a
 * token through the token provider on first use and caches it in a field that both paths share. On
 * the WCF path, security faults clear the cache and the retry provider gets a delegate that
 * fetches a fresh token. On the HTTP path, a 403 response triggers one token refresh and one
 * repeat.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using FullExchangePortTypeClient = CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference.ExchangeServicePortTypeClient;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Implements a web services authentication strategy for Exchange Hybrid Online.
    /// </summary>
    public sealed class ExchangeHybridWebServicesAuthenticationStrategy : IExchangeWebServicesAuthenticationStrategy
    {
        private readonly IExchangeHybridWebServicesTokenProvider exchangeHybridWebServicesTokenProvider;
        private readonly IActionRetryProvider actionRetryProvider;
        /// <summary>
        /// Set by Initialize and checked by both ExecuteAsync overloads; it fills the anchor header
        /// and is the address passed to the token provider.
        /// </summary>
        private string emailAddress;
        /// <summary>
        /// Cached token reused across calls; it is null until first use and is reset to null when
        /// the WCF path sees a security fault, so a later call fetches a new one.
        /// </summary>
        private ExchangeToken exchangeToken;

        /// <summary>
        /// Initializes an instance of the ExchangeHybridWebServicesAuthenticationStrategy class.
        /// </summary>
        /// <param name="exchangeHybridWebServicesTokenProvider">The provider of Exchange Hybrid tokens.</param>
        /// <param name="actionRetryProvider">The provider used to retry operations.</param>
        public ExchangeHybridWebServicesAuthenticationStrategy(IExchangeHybridWebServicesTokenProvider exchangeHybridWebServicesTokenProvider,
                                                               IActionRetryProvider actionRetryProvider)
        {
            AssertionHelper.NotNull(exchangeHybridWebServicesTokenProvider, nameof(exchangeHybridWebServicesTokenProvider));
            AssertionHelper.NotNull(actionRetryProvider, nameof(actionRetryProvider));

            this.exchangeHybridWebServicesTokenProvider = exchangeHybridWebServicesTokenProvider;
            this.actionRetryProvider = actionRetryProvider;
        }

        /// <summary>
        /// Gets the impersonation type.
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

            // The services URL is not used by this strategy; only the address is kept.
            emailAddress = userEmailAddress;
        }

        /// <summary>
        /// Executes the given operation with Exchange Hybrid Web Services authentication.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="ewsServiceClient">The Exchange Web Serivces client on which the operation needs executing.</param>
        /// <param name="operation">A delegate to the operation to perform using the proxy.</param>
        /// <returns>The result of the operation.</returns>
        public async Task<TResult> ExecuteAsync<TResult>(FullExchangePortTypeClient ewsServiceClient, Func<Task<TResult>> operation)
        {
            AssertionHelper.NotNull(ewsServiceClient, nameof(ewsServiceClient));
            AssertionHelper.NotNull(operation, nameof(operation));

            // Guards against calls made before Initialize, because both the token request and the
            // anchor header depend on the address.
            if (string.IsNullOrEmpty(emailAddress))
            {
                throw new InvalidOperationException(
                    "Unable to execute operation for Exchange Hybrid Web Services as the headers strategy has not been initialized.");
            }

            // Only the first call, or the first call after a security fault cleared the cache,
            // waits for a token request here.
            if (exchangeToken == null)
            {
                await GenerateTokenAsync();
            }

            // The retry provider is given the current token, the operation wrapper, the predicate
            // that picks which exceptions to retry, and a refresh delegate. That delegate ignores
            // its argument and calls GenerateTokenAsync, which returns the new token and also
            // stores it in the cache.
            return await actionRetryProvider.ExecuteAndRetryAsync(
                exchangeToken,
                async newToken =>
                {
                    try
                    {
                        Task<TResult> operationTask;

                        // The header property attaches only to messages sent inside this scope, so
                        // the operation must be started here. The scope is disposed before
                        // awaiting because an OperationContextScope has to be disposed on the
                        // thread that created it.
                        using (new System.ServiceModel.OperationContextScope(ewsServiceClient.InnerChannel))
                        {
                            System.ServiceModel.OperationContext.Current.OutgoingMessageProperties[System.ServiceModel.Channels.HttpRequestMessageProperty.Name] =
                                new System.ServiceModel.Channels.HttpRequestMessageProperty
                                {
                                    Headers =
                                    {
                                        { "Authorization", $"Bearer {newToken.Token}" },
                                        { "X-AnchorMailbox", emailAddress },
                                    },
                                };

                            operationTask = operation();
                        }

                        return await operationTask;
                    }
                    catch (System.ServiceModel.Security.MessageSecurityException)
                    {
                        // Clearing the cache before rethrowing means that, even if every retry
                        // fails, the next ExecuteAsync call requests a new token instead of
                        // reusing the rejected one.
                        exchangeToken = null;
                        throw;
                    }
                    catch (System.ServiceModel.Security.SecurityAccessDeniedException)
                    {
                        exchangeToken = null;
                        throw;
                    }
                },
                EwsClientShouldRetryOnException,
                _ => GenerateTokenAsync(),
                "Exchange Hybrid Web Services function to execute");
        }

        /// <summary>
        /// Executes the given operation with Exchange Hybrid Web Services authentication.
        /// </summary>
        /// <param name="httpClient">The HTTP client on which the operation needs executing.</param>
        /// <param name="operation">A delegate to the operation to perform using the HTTP client.</param>
        /// <returns>The result of the operation.</returns>
        public async Task<HttpStreamResponseData> ExecuteAsync(IHttpClient httpClient, Func<Task<HttpStreamResponseData>> operation)
        {
            AssertionHelper.NotNull(httpClient, nameof(httpClient));
            AssertionHelper.NotNull(operation, nameof(operation));

            if (string.IsNullOrEmpty(emailAddress))
            {
                throw new InvalidOperationException(
                    "Unable to execute operation for Exchange Hybrid Web Services as the headers strategy has not been initialized.");
            }

            if (exchangeToken == null)
            {
                await GenerateTokenAsync();
            }

            // These are set as default headers, so they stay on every later request this client
            // sends; AddOrUpdate replaces values left by an earlier call.
            httpClient.AddOrUpdateDefaultRequestHeaders("Authorization", EnumerableUtilities.CreateEnumerable($"Bearer {exchangeToken.Token}"));
            httpClient.AddOrUpdateDefaultRequestHeaders("X-AnchorMailbox", EnumerableUtilities.CreateEnumerable(emailAddress));

            var result = await operation();

            // Only one refresh and repeat is tried; if the second response is also 403, it is
            // returned to the caller unchanged.
            if (result.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                Logger.Warn(
                    "Handling failure to execute operation for Exchange Hybrid Web Services due to authorization error 403-Forbidden by fetching new security token and trying again.");

                await GenerateTokenAsync();

                // Only Authorization needs replacing, because the anchor header still holds the
                // same address.
                httpClient.AddOrUpdateDefaultRequestHeaders("Authorization", EnumerableUtilities.CreateEnumerable($"Bearer {exchangeToken.Token}"));

                result = await operation();
            }

            return result;
        }

        /// <summary>
        /// Matches the two exception types the WCF wrapper catches, so only these authentication
        /// faults lead to a token refresh and retry.
        /// </summary>
        private static bool EwsClientShouldRetryOnException(Exception exception)
        {
            AssertionHelper.NotNull(exception, nameof(exception));

            return exception is System.ServiceModel.Security.MessageSecurityException ||
                   exception is System.ServiceModel.Security.SecurityAccessDeniedException;
        }

        /// <summary>
        /// Failures from the provider become WrappedExchangeOperationException with the original as
        /// the inner exception. The cache is assigned only after a successful fetch, so a failed
        /// fetch leaves the cached value as it was.
        /// </summary>
        private async Task<ExchangeToken> GenerateTokenAsync()
        {
            ExchangeToken newToken;

            try
            {
                newToken = await exchangeHybridWebServicesTokenProvider.GetTokenAsync(emailAddress);
            }

            catch (ExchangeWebServicesTokenResolutionException e)
            {
                throw new WrappedExchangeOperationException(
                    "Unable to execute operation for Exchange Hybrid Web Services as the authentication token could not be acquired. See inner exception for details.",
                    e);
            }

            exchangeToken = newToken;

            return newToken;
        }
    }
}
