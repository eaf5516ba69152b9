namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Network.Http;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Downloads user photos from an HTTP endpoint.
    /// </summary>
    internal abstract class AbstractHttpUserPhotoDownloader : IUserPhotoDownloader
    {
        /// <summary>
        /// The HTTP client.
        /// </summary>
        private readonly IHttpClient httpClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractHttpUserPhotoDownloader"/> class.
        /// </summary>
        /// <param name="httpClient">
        /// The HTTP client.
        /// </param>
        protected AbstractHttpUserPhotoDownloader(IHttpClient httpClient)
        {
            AssertionHelper.NotNull(httpClient, "httpClient");

            this.httpClient = httpClient;
        }

        /// <summary>
        /// Initializes downloading for a user photo identifier through the HTTP client.
        /// </summary>
        /// <param name="photoId">
        /// The photo identifier.
        /// </param>
        public async Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId)
        {
            AssertionHelper.NotNull(photoId, "photoId");

            string url = this.GetPhotoUrl(photoId);

            try
            {
                // The Uri constructor is inside the try so a malformed URL from GetPhotoUrl
                // surfaces as InvalidRequest rather than a raw UriFormatException.
                HttpPullStreamRequestData requestData = new HttpPullStreamRequestData(System.Net.Http.HttpMethod.Get, new Uri(url), new Dictionary<string, string>(), null, null);

                HttpStreamResponseData response = await this.httpClient.SendRequestAsync(requestData, CancellationToken.None);

                // The status is cast to int so the whole 2xx range counts as success, e.g. 200 and
                // 204 both pass while 304 does not.
                int statusCodeValue = (int)response.StatusCode;

                if (statusCodeValue >= 200 && statusCodeValue < 300)
                {
                    // A success without a content type cannot produce media type metadata, so it
                    // is reported as an invalid response rather than passed on with a null media
                    // type.
                    if (response.ContentType == null)
                    {
                        response.Dispose();
                        throw new UserPhotoDownloadException(
                            $"Unable to download user photo '{photoId}' as the HTTP response was invalid.",
                            UserPhotoDownloadFailureReason.InvalidResponse);
                    }

                    string mediaType = response.ContentType.MediaType;

                    Logger.Verbose("Handling fetch of HTTP response stream for Exchange user photo '{0}' with status code '{1}' and media type '{2}' by marshalling result.", photoId, statusCodeValue, mediaType);

                    // The response is handed over undisposed; from here the result owns it and
                    // releases it in NotifyOfCompletion.
                    return this.CreateResult(
                        response,
                        new MediaTypeMetadata(mediaType).ToEnumerable());
                }

                // Every status outside 2xx ends here, including redirects and informational codes,
                // which map to Unknown.
                response.Dispose();
                throw new UserPhotoDownloadException(
                    $"Unable to download user photo '{photoId}' as the HTTP request failed with status code '{statusCodeValue}'.",
                    GetFailureReason((HttpStatusCode)statusCodeValue));
            }
            catch (ObjectDisposedException ode)
            {
                // A disposed client is a lifetime error in the host, not a download failure, so it
                // is raised as InvalidOperationException instead of a UserPhotoDownloadException.
                throw new InvalidOperationException($"Unable to download user photo '{photoId}' as the HTTP client has been disposed.", ode);
            }
            catch (UriFormatException uofe)
            {
                throw new UserPhotoDownloadException(
                    $"Unable to download user photo '{photoId}' as the URL is invalid. See the inner exception for details.",
                    uofe,
                    UserPhotoDownloadFailureReason.InvalidPhotoUrl);
            }
            catch (HttpRequestException hre)
            {
                // Connection-level failures are classed as server disruption, the same reason used
                // for 5xx responses.
                throw new UserPhotoDownloadException(
                    $"Unable to download user photo '{photoId}' as the HTTP client could not make an outbound connection. See the inner exception for details.",
                    hre,
                    UserPhotoDownloadFailureReason.ConnectionFailure);
            }
        }

        /// <summary>
        /// Creates an initialization result based on an HTTP stream response data instance.
        /// </summary>
        /// <param name="httpStreamResponseData">
        /// The HTTP stream response data instance.
        /// </param>
        /// <param name="metadata">
        /// The photo metadata.
        /// </param>
        /// <returns>
        /// The result.
        /// </returns>
        protected abstract IUserPhotoDownloadInitializationResult CreateResult(HttpStreamResponseData httpStreamResponseData, IEnumerable<IUserPhotoMetadata> metadata);

        /// <summary>
        /// Gets a URL for a user photo identifier.
        /// </summary>
        /// <param name="photoId">
        /// The photo identifier.
        /// </param>
        /// <returns>
        /// The photo identifier.
        /// </returns>
        protected abstract string GetPhotoUrl(IPhotoId photoId);

        /// <summary>
        /// Gets the failure reason applicable to an unsuccessful user photo download HTTP response status code.
        /// </summary>
        /// <param name="statusCode">
        /// The status code.
        /// </param>
        /// <returns>
        /// The failure reason.
        /// </returns>
        private static UserPhotoDownloadFailureReason GetFailureReason(HttpStatusCode statusCode)
        {
            // Only the listed codes get a specific reason; any other code, such as 400 or 429,
            // maps to Unknown.
            switch (statusCode)
            {
                // Both 401 and 403 count as authentication failures.
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    return UserPhotoDownloadFailureReason.AccessDenied;
                case HttpStatusCode.NotFound:
                    return UserPhotoDownloadFailureReason.FileNotFound;
                // These 5xx codes are all treated as the server being unavailable rather than the
                // request being wrong.
                case HttpStatusCode.InternalServerError:
                case HttpStatusCode.NotImplemented:
                case HttpStatusCode.BadGateway:
                case HttpStatusCode.ServiceUnavailable:
                case HttpStatusCode.GatewayTimeout:
                case HttpStatusCode.HttpVersionNotSupported:
                    return UserPhotoDownloadFailureReason.ConnectionFailure;
                default:
                    return UserPhotoDownloadFailureReason.Unknown;
            }
        }
    }
}
