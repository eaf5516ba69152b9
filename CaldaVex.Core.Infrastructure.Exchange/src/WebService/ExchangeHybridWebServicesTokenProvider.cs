/*
 * Builds a bearer token for one SMTP address in three steps that must run in order. First it
 * creates a token locally through the factory, passing the certificate, for the tenant's access
 * control resource. That token is posted as a JWT bearer assertion to the tenant's token service,
 * and the JSON reply yields an access token. A final token for the Exchange resource then carries
 * that access token as the actortoken claim, beside an smtp claim. Each step turns its expected
 * failures into ExchangeWebServicesTokenResolutionException, so callers catch one exception type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using HttpMethod = System.Net.Http.HttpMethod;

namespace CaldaVex.Core.Infrastructure.Exchange.WebService
{
    /// <summary>
    /// Provides access to exchange hybrid online tokens. NOTE: Mailbox needs to be correctly hosted on Exchange online and have federation setup.
    /// This implementation relies heavily on ADFS being correctly setup to enable token generation to work correctly.
    /// </summary>
    public sealed class ExchangeHybridWebServicesTokenProvider : IExchangeHybridWebServicesTokenProvider
    {
        /// <summary>
        /// The identifiers below are joined to the tenant ID as "identifier@tenantId" to form
        /// principal and resource names; the URL template takes the tenant ID in its {0} slot.
        /// </summary>
        private const string AzureAccessControlResource = "00000001-0000-0000-c000-000000000000/accounts.accesscontrol.windows.net";
        private const string ExchangeResource = "00000002-0000-0ff1-ce00-000000000000/outlook.office365.com";
        private const string SkypeForBusinessAppId = "00000004-0000-0ff1-ce00-000000000000";
        private const string TokenServiceUrlTemplate = "https://accounts.accesscontrol.windows.net/{0}/tokens/OAuth/2";
        /// <summary>
        /// Content type of the token request body, which is sent as key=value pairs joined by
        /// '&amp;'.
        /// </summary>
        private const string EncodedUrlContentType = "application/x-www-form-urlencoded;charset='utf-8'";

        private readonly ITokenProviderFactory tokenProviderFactory;
        private readonly ICertificate certificate;
        private readonly IHttpClient httpClient;
        private readonly ISerializationStrategy serializationStrategy;
        /// <summary>
        /// Appended after '@' to every principal and resource name and inserted into the token
        /// service URL, so all three steps target the same tenant.
        /// </summary>
        private readonly string tenantId;

        /// <summary>
        /// Initializes a new instance of the ExchangeHybridWebServicesTokenProvider class.
        /// </summary>
        /// <param name="tokenProviderFactory">Token provider strategy to generate access tokens.</param>
        /// <param name="certificate">The certificate to be used to contact the Token Server for tokens.</param>
        /// <param name="httpClient">The HTTP client to be used for HTTP transactions.</param>
        /// <param name="serializationStrategy">The serialization strategy for the token response.</param>
        /// <param name="tenantId">The tenant ID.</param>
        public ExchangeHybridWebServicesTokenProvider(
                    ITokenProviderFactory tokenProviderFactory, ICertificate certificate, IHttpClient httpClient, ISerializationStrategy serializationStrategy, string tenantId)
        {
            AssertionHelper.NotNull(tokenProviderFactory, nameof(tokenProviderFactory));
            AssertionHelper.NotNull(certificate, nameof(certificate));
            AssertionHelper.NotNull(httpClient, nameof(httpClient));
            AssertionHelper.NotNull(serializationStrategy, nameof(serializationStrategy));
            AssertionHelper.NotNullOrEmpty(tenantId, nameof(tenantId));

            this.tokenProviderFactory = tokenProviderFactory;
            this.certificate = certificate;
            this.httpClient = httpClient;
            this.serializationStrategy = serializationStrategy;
            this.tenantId = tenantId;
        }

        /// <summary>
        /// Asynchronously generates a token using the stored certificate.
        /// </summary>
        /// <param name="smtpAddress">The SMTP address the token is for.</param>
        /// <returns>The token.</returns>
        public async Task<ExchangeToken> GetTokenAsync(string smtpAddress)
        {
            Logger.Verbose("Beginning operation to get Exchange Online token for address {0} by generating the initial token.", smtpAddress);

            // get the first part of the token that contains the principal ID of tthe service and the challenge.
            var initialToken = GetInitialToken();

            Logger.Verbose("Continuing to retrieve Exchange Online token for address {0} by obtaining the Azure access token.", smtpAddress);

            // use the token we just got to get the azure access token.
            var accessToken = await GetAccessTokenAsync(initialToken);

            Logger.Verbose("Continuing to retrieve Exchange Online token for address {0} by obtaining the final Exchange token.", smtpAddress);

            // get the final exchange token required to do requests.
            var finalToken = GetExchangeToken(accessToken, smtpAddress);

            return finalToken;
        }

        private string GetInitialToken()
        {
            //tokens need to look like this for exchange hybrid
            var appPrincipalId = $"{SkypeForBusinessAppId}@{tenantId}";
            var resource = $"{AzureAccessControlResource}@{tenantId}";

            var tokenProvider = tokenProviderFactory.Create(appPrincipalId, resource, certificate);

            // The token is valid from now for one day with no claims of its own; for example, one
            // issued at 09:00 expires at 09:00 the next day.
            var issuedTime = DateTimeOffset.Now;
            var expiryTime = issuedTime.AddDays(1);

            try
            {
                // Only TokenGenerationException is converted here; any other exception from the
                // provider passes through unchanged.
                return tokenProvider.CreateToken(Enumerable.Empty<Claim>(), issuedTime, expiryTime);
            }

            catch (TokenGenerationException e)
            {
                throw new ExchangeWebServicesTokenResolutionException($"Failed to generate the initial token. See the inner exception for details.", e);
            }
        }

        private async Task<string> GetAccessTokenAsync(string initialToken)
        {
            // The tenant ID replaces the {0} placeholder in the template.
            var url = new Uri(string.Format(TokenServiceUrlTemplate, tenantId));
            var httpHeaders = new Dictionary<string, string>
            {
                { "Accept", "application/json" },
            };

            // Form fields for the JWT bearer grant: the Exchange resource for this tenant, and the
            // initial token as the assertion.
            var requestBodyText = $"resource={ExchangeResource}@{tenantId}" +
                     $"&assertion={initialToken}" +
                     $"&grant_type=http://oauth.net/grant_type/jwt/1.0/bearer";

            // UTF-8 bytes of the form text, wrapped in a stream because the request data takes its
            // body as a stream.
            var requestBodyStream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(requestBodyText));

            var requestData = new HttpPullStreamRequestData(
                HttpMethod.Post,
                url,
                httpHeaders,
                requestBodyStream,
                MediaTypeHeaderValue.Parse(EncodedUrlContentType));

            HttpStreamResponseData httpStreamResponseData;

            // Transport errors, cancellation and timeouts each become
            // ExchangeWebServicesTokenResolutionException with the cause kept as the inner
            // exception; with CancellationToken.None, this method never cancels the request
            // itself.
            try
            {
                httpStreamResponseData = await httpClient.SendRequestAsync(requestData, CancellationToken.None);
            }

            catch (HttpRequestException e)
            {
                throw new ExchangeWebServicesTokenResolutionException("Failed to get access token as there was an error making the HTTP request. See the inner exception for details.", e);
            }

            catch (OperationCanceledException e)
            {
                throw new ExchangeWebServicesTokenResolutionException("Failed to get access token as the HTTP request operation was canceled. See the inner exception for details.", e);
            }

            catch (TimeoutException e)
            {
                throw new ExchangeWebServicesTokenResolutionException("Failed to get access token as the HTTP request timed out. See the inner exception for details.", e);
            }

            // Any status other than 200 fails with no inner exception. The status appears in the
            // message by its enum name, so a 401 response reads "Unauthorized".
            if (httpStreamResponseData.StatusCode != HttpStatusCode.OK)
            {
                throw new ExchangeWebServicesTokenResolutionException(
                    $"Failed to get access token as the HTTP request failed with status code {httpStreamResponseData.StatusCode}.", null);
            }

            GetAccessTokenResponseDto tokenData;

            try
            {
                // The injected strategy reads the response body; the Accept header above asked the
                // service for JSON.
                tokenData = serializationStrategy.Deserialize<GetAccessTokenResponseDto>(httpStreamResponseData.Data);
            }

            catch (SerializationException e)
            {
                throw new ExchangeWebServicesTokenResolutionException("Failed to get access token as the HTTP response could not be deserialized. See the inner exception for details.", e);
            }

            return tokenData.AccessToken;
        }

        /// <summary>
        /// This second token is created without the certificate. The actortoken claim carries the
        /// access token from the token service, and the smtp claim names the mailbox the token is
        /// for.
        /// </summary>
        private ExchangeToken GetExchangeToken(string accessToken, string smtpAddress)
        {
            var appPrincipalId = $"{SkypeForBusinessAppId}@{tenantId}";
            var resource = $"{ExchangeResource}@{tenantId}";

            var tokenProvider = tokenProviderFactory.Create(appPrincipalId, resource);

            var claims = EnumerableUtilities.CreateEnumerable(
                new Claim("actortoken", accessToken),
                new Claim("smtp", smtpAddress));

            try
            {
                // ExchangeToken rejects a null or empty string, and its ToString hides the token
                // value.
                return new ExchangeToken(tokenProvider.CreateToken(claims));
            }

            catch (TokenGenerationException e)
            {
                throw new ExchangeWebServicesTokenResolutionException($"Failed to generate the Exchange Online token. See the inner exception for details.", e);
            }
        }
    }
}
