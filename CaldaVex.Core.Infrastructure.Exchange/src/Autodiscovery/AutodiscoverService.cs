/*
 * Fetches a user's settings from one Autodiscover endpoint. The email address is serialized into a
 * request, which is POSTed as a UTF-8 text/xml body. The HTTP status then picks one of three
 * outcomes: a 301 or 302 becomes a URL redirect result built from the Location header, a 200 body
 * is read, deserialized, converted and mapped onto a settings or redirect result, and every other
 * status becomes an AutodiscoverServiceException carrying a failure reason and the response body.
 * The failure counter is shared by the error paths that depend on the status code, and the
 * response is disposed on every path once it has been obtained.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Provides a concrete implementation of an <see cref="IAutodiscoverService"/>.
    /// </summary>
    public sealed class AutodiscoverService : IAutodiscoverService
    {
        /// <summary>
        /// One static header value is reused for every request this service sends.
        /// </summary>
        private static readonly MediaTypeHeaderValue ContentType = new MediaTypeHeaderValue(@"text/xml");

        private readonly IHttpClient httpClient;
        private readonly IAutodiscoverRequestSerializer autodiscoverRequestSerializer;
        private readonly IAutodiscoverResponseSerializer autodiscoverResponseSerializer;
        private readonly IAutodiscoverResponseDataConverter autodiscoverResponseDataConverter;

        /// <summary>
        /// Incremented only when a redirect arrives without a Location header or when a status is
        /// neither a redirect nor 200; connection, deserialization and error-code failures are not
        /// counted.
        /// </summary>
        private readonly ICounter failedExchangeAutodiscoveryServiceRequestsCounter;

        /// <summary>
        /// Initialises a new instance of the <see cref="AutodiscoverService"/> class.
        /// </summary>
        public AutodiscoverService(IHttpClient httpClient,
                                   IAutodiscoverRequestSerializer autodiscoverRequestSerializer,
                                   IAutodiscoverResponseSerializer autodiscoverResponseSerializer,
                                   IAutodiscoverResponseDataConverter autodiscoverResponseDataConverter,
                                   ICounter failedExchangeAutodiscoveryServiceRequestsCounter)
        {
            AssertionHelper.NotNull(httpClient, nameof(httpClient));
            AssertionHelper.NotNull(autodiscoverRequestSerializer, nameof(autodiscoverRequestSerializer));
            AssertionHelper.NotNull(autodiscoverResponseSerializer, nameof(autodiscoverResponseSerializer));
            AssertionHelper.NotNull(autodiscoverResponseDataConverter, nameof(autodiscoverResponseDataConverter));
            AssertionHelper.NotNull(failedExchangeAutodiscoveryServiceRequestsCounter, nameof(failedExchangeAutodiscoveryServiceRequestsCounter));

            this.httpClient = httpClient;
            this.autodiscoverRequestSerializer = autodiscoverRequestSerializer;
            this.autodiscoverResponseSerializer = autodiscoverResponseSerializer;
            this.autodiscoverResponseDataConverter = autodiscoverResponseDataConverter;

            this.failedExchangeAutodiscoveryServiceRequestsCounter = failedExchangeAutodiscoveryServiceRequestsCounter;
        }

        /// <summary>
        /// Asynchronously requests the user settings for the active user.
        /// </summary>
        /// <param name="emailAddress">The email address of the active user to request the settings for.</param>
        /// <param name="autodiscoverUrl">The Autodiscover Url.</param>
        /// <returns>
        /// The result of the user settings request.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <para>
        /// The given <paramref name="autodiscoverUrl"/> is not an absolute URL.
        /// </para>
        /// </exception>
        /// <exception cref="AutodiscoverServiceException">
        /// <para>
        /// The Autodiscover service could not be contacted for user settings for the given <paramref name="emailAddress"/>.
        /// </para>
        /// <para>-or-</para>
        /// <para>
        /// The given <paramref name="autodiscoverUrl"/> redirects to another Autodiscover URL.
        /// </para>
        /// </exception>
        public async Task<IUserSettingsResult> GetUserSettingsAsync(string emailAddress, string autodiscoverUrl)
        {
            AssertionHelper.NotNull(emailAddress, nameof(emailAddress));
            AssertionHelper.NotNull(autodiscoverUrl, nameof(autodiscoverUrl));

            // Relative or malformed URLs are rejected here with ArgumentException, before any
            // request is serialized or sent.
            if (!Uri.TryCreate(autodiscoverUrl, UriKind.Absolute, out Uri autodiscoverUri))
            {
                var message = $"Cannot get user settings as the given Autodiscover URL '{autodiscoverUrl}' is not a valid URL.";

                throw new ArgumentException(message, nameof(autodiscoverUrl));
            }

            // The request is awaited outside the try block, so when sending throws there is no
            // response to dispose; exceptions from sending were already translated in
            // RequestUserSettingsAsync.
            var response = await RequestUserSettingsAsync(emailAddress, autodiscoverUri);
            var statusCode = response.StatusCode;

            Logger.Verbose("Handling an Autodiscover service response with status code '{0}' from Autodiscover service '{1}' for email address '{2}'.",
                               statusCode,
                               autodiscoverUrl,
                               emailAddress);

            try
            {
                // Only 301 and 302 count as redirects; another 3xx status such as 307 falls
                // through to the error branch and is reported with the Service failure reason.
                if (IsRedirectStatusCode(statusCode))
                {
                    Logger.Verbose("Handling an Autodiscover redirect response code of '{0}' from Autodiscover service '{1}' for email address '{2}' by attempting to extract the redirect location.",
                                    statusCode,
                                    autodiscoverUrl,
                                    emailAddress);

                    // When the header has several values, only the first is used as the redirect
                    // target.
                    if (response.Headers.TryGetValues("Location", out var locationValues))
                    {
                        var redirectLocation = locationValues.First();

                        // The error message embeds the status code's enum name, and the redirect
                        // result constructor asserts that the location is not empty.
                        return new UrlRedirectUserSettingsResult(AutodiscoverErrorCode.RedirectUrl,
                                                                 $"A {statusCode} status code was received from the server.",
                                                                 redirectLocation);
                    }
                    else
                    {
                        this.failedExchangeAutodiscoveryServiceRequestsCounter.Increment(1L);

                        throw new AutodiscoverServiceException($"The Exchange service Autodiscover request to '{autodiscoverUrl}' failed as a redirect response was received without a redirect location.", null, AutodiscoverFailureReason.Infrastructure);
                    }
                }
                else if (IsSuccessStatusCode(statusCode))
                {
                    Logger.Verbose("Getting user settings result for email address '{0}' from successful response to Autodiscover service '{1}'.",
                                     emailAddress,
                                     autodiscoverUrl);

                    // The body stream is consumed fully before the finally block disposes the
                    // response.
                    var autodiscoverResponse = await this.GetResponseAsync(response.Data);

                    return GetUserSettingsResult(autodiscoverResponse);
                }
                else
                {
                    var reasonPhrase = response.ReasonPhrase;
                    // The body is read only to attach it to the exception; a read failure gives an
                    // empty string instead of hiding the status error.
                    var responseContent = await SafeReadStreamContentAsync(response.Data);
                    // 401 and 403 map to AccessDenied and every other status maps to Service; for
                    // example, a 500 or a 404 becomes Service.
                    var failureReason = (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.Forbidden)
                                            ? AutodiscoverFailureReason.AccessDenied
                                            : AutodiscoverFailureReason.Service;

                    this.failedExchangeAutodiscoveryServiceRequestsCounter.Increment(1L);

                    throw new AutodiscoverServiceException($"The Exchange service Autodiscover request to '{autodiscoverUrl}' failed as an error response with status code '{statusCode}' and reason phrase '{reasonPhrase}' was received. See the exception data for details.", null, failureReason, responseContent);
                }
            }
            finally
            {                
                // This runs on both the return paths and the throw paths, releasing the response
                // after its body has been read.
                response?.Dispose();
            }
        }

        private static bool IsRedirectStatusCode(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.Found || statusCode == HttpStatusCode.MovedPermanently;
        }

        private static bool IsSuccessStatusCode(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Disposing the StreamReader also closes the underlying stream, so the response's stream
        /// cannot be read again afterwards; exceptions other than IOException still propagate.
        /// </summary>
        private static async Task<string> SafeReadStreamContentAsync(Stream stream)
        {
            AssertionHelper.NotNull(stream, nameof(stream));

            try
            {
                using (var reader = new StreamReader(stream))
                {
                    var content = await reader.ReadToEndAsync();

                    return content;
                }
            }
            catch (IOException)
            {
            }

            // We don't want to bubble up an exception if we are trying to read the contents. Just
            // return empty string if this fails.
            return string.Empty;
        }

        /// <summary>
        /// Maps the converted response by its runtime type. A settings response becomes a settings
        /// result, and a failed response is split by its error code: RedirectUrl and
        /// RedirectAddress become redirect results, InvalidUser throws with UserInvalid, and any
        /// other code throws with FailedResponse. Any other response type throws with Unknown. The
        /// redirect result constructors assert that the target is not null or empty, and the
        /// serializer turns an empty target into null, so a redirect code that has no target fails
        /// that assertion instead of returning a result.
        /// </summary>
        private static IUserSettingsResult GetUserSettingsResult(IAutodiscoverResponse autodiscoverResponse)
        {
            AssertionHelper.NotNull(autodiscoverResponse, nameof(autodiscoverResponse));

            switch (autodiscoverResponse)
            {
                case UserSettingAutodiscoverResponse userSettingResponse:
                {
                    return new UserSettingsResult(userSettingResponse.Settings);
                }

                case FailedAutodiscoverResponse failedResponse:
                {
                    switch (failedResponse.ErrorCode)
                    {
                        case AutodiscoverErrorCode.RedirectUrl:
                            return new UrlRedirectUserSettingsResult(failedResponse.ErrorCode, failedResponse.ErrorMessage, failedResponse.RedirectTarget);
                        case AutodiscoverErrorCode.RedirectAddress:
                            return new EmailAddressRedirectUserSettingsResult(failedResponse.ErrorCode, failedResponse.ErrorMessage, failedResponse.RedirectTarget);
                        case AutodiscoverErrorCode.InvalidUser:
                            throw new AutodiscoverServiceException("An error response was received from the Exchange services that indicates the user is invalid.", null, AutodiscoverFailureReason.UserInvalid);
                        default:
                            throw new AutodiscoverServiceException($"An error response was received from the Exchange services with error code '{failedResponse.ErrorCode}' and error message '{failedResponse.ErrorMessage}'.", null, AutodiscoverFailureReason.FailedResponse);
                    }
                }

                default:
                    throw new AutodiscoverServiceException($"An unknown response '{autodiscoverResponse}' was received.", null, AutodiscoverFailureReason.Unknown);
            }
        }

        /// <summary>
        /// The serialized body is wrapped in a memory stream that lives only until the send
        /// completes, so the HTTP client must finish reading it within the awaited call.
        /// HttpRequestException becomes an AutodiscoverServiceException with ConnectionFailed,
        /// while cancellation and timeout exceptions are rethrown as the same types with the URL
        /// and address added to the message.
        /// </summary>
        private async Task<HttpStreamResponseData> RequestUserSettingsAsync(string emailAddress, Uri autodiscoverUrl)
        {
            var requestString = this.autodiscoverRequestSerializer.SerializeRequest(emailAddress, autodiscoverUrl.ToString());
            // The logged length is the UTF-8 byte count, so non-ASCII characters in the address
            // count as more than one each.
            var requestData = Encoding.UTF8.GetBytes(requestString);

            using (var requestMemoryStream = new MemoryStream(requestData))
            {
                var request = new HttpPullStreamRequestData(System.Net.Http.HttpMethod.Post,
                                                            autodiscoverUrl,
                                                            new System.Collections.Generic.Dictionary<string, string>(),
                                                            requestMemoryStream,
                                                            ContentType);

                Logger.Verbose("Performing HTTP request with data of length '{0}' to Autodiscover service '{1}'.",
                                requestData.Length,
                                autodiscoverUrl);

                try
                {
                    // No caller token is passed, so any OperationCanceledException caught below
                    // comes from the HTTP client itself.
                    return await this.httpClient.SendRequestAsync(request,
                                                                  CancellationToken.None);
                }
                catch (HttpRequestException httpRequestException)
                {
                    var message = $"Failed to send Exchange services Autodiscover request to '{autodiscoverUrl}' for email address '{emailAddress}'. See the inner exception for details.";

                    throw new AutodiscoverServiceException(message, httpRequestException, AutodiscoverFailureReason.ConnectionFailed);
                }
                catch (OperationCanceledException operationCanceledException)
                {
                    var message = $"The request to send Exchange services Autodiscover request to '{autodiscoverUrl}' for email address '{emailAddress}' has been canceled. See the inner exception for details.";

                    throw new OperationCanceledException(message, operationCanceledException);
                }
                catch (TimeoutException timeoutException)
                {
                    var message = $"The request to send Exchange services Autodiscover request to '{autodiscoverUrl}' for email address '{emailAddress}' has timed out. See the inner exception for details.";

                    throw new TimeoutException(message, timeoutException);
                }
            }
        }

        /// <summary>
        /// Reads the whole body as text, deserializes it, and then converts the data into a typed
        /// response. SerializationException and ArgumentException, including the duplicate-setting
        /// collision from the serializer's dictionary, both become AutodiscoverServiceException
        /// with the Serialization reason. An IOException while reading surfaces as
        /// OperationCanceledException wrapping it.
        /// </summary>
        private async Task<IAutodiscoverResponse> GetResponseAsync(Stream responseData)
        {
            AssertionHelper.NotNull(responseData, nameof(responseData));

            try
            {
                using (var responseStreamReader = new StreamReader(responseData))
                {
                    var rawResponseData = await responseStreamReader.ReadToEndAsync();
                    var autodiscoverResponseData = this.autodiscoverResponseSerializer.DeserializeResponse(rawResponseData);
                    var response = this.autodiscoverResponseDataConverter.ConvertDataToResponse(autodiscoverResponseData);
                    
                    return response;
                }
            }
            catch (SerializationException serializationException)
            {
                throw new AutodiscoverServiceException("An error was encountered while reading the response from Exchange. See the inner exception for details.", serializationException, AutodiscoverFailureReason.Serialization);
            }
            catch (IOException ioException)
            {
                throw new OperationCanceledException("An error was encountered while reading the response from Exchange. See the inner exception for details.", ioException);
            }
            catch (ArgumentException argumentException)
            {
                throw new AutodiscoverServiceException("An error was encountered while reading the response from Exchange. See the inner exception for details.", argumentException, AutodiscoverFailureReason.Serialization);
            }
        }
    }
}
