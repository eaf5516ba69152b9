namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System;
    using System.Collections.Generic;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Network.Http;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Downloads user photos by URI through an HTTP client.
    /// </summary>
    internal sealed class UriUserPhotoDownloader : AbstractHttpUserPhotoDownloader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UriUserPhotoDownloader"/> class.
        /// </summary>
        /// <param name="httpClient">
        /// The HTTP client to use during initialization.
        /// </param>
        public UriUserPhotoDownloader(IHttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// Gets the URL to use for an HTTP call associated with the specified photo identifier.
        /// </summary>
        /// <param name="photoId">
        /// The photo identifier.
        /// </param>
        /// <returns>
        /// The URL.
        /// </returns>
        protected override string GetPhotoUrl(IPhotoId photoId)
        {
            AssertionHelper.NotNull(photoId, "photoId");

            // This downloader only understands UriPhotoId; the strategy routes other identifier
            // types elsewhere, so reaching this with another type is a routing error.
            UriPhotoId uriPhotoId = photoId as UriPhotoId;

            if (uriPhotoId == null)
            {
                // ArgumentException is thrown outside the base class try block, so it reaches the
                // caller unwrapped rather than as a UserPhotoDownloadException.
                throw new ArgumentException($"Unable to initialize URI user photo download as the photo ID type {photoId.GetType()} was not recognised.");
            }

            // The URI string is returned as is; it is parsed by the base class, where a malformed
            // value becomes InvalidRequest.
            return uriPhotoId.PhotoUri;
        }

        /// <summary>
        /// Creates a result to return to the caller given initialization has succeeded.
        /// </summary>
        /// <param name="httpStreamResponseData">
        /// The successful HTTP response.
        /// </param>
        /// <param name="metadata">
        /// The metadata of the photo.
        /// </param>
        /// <returns>
        /// The result.
        /// </returns>
        protected override IUserPhotoDownloadInitializationResult CreateResult(HttpStreamResponseData httpStreamResponseData, IEnumerable<IUserPhotoMetadata> metadata)
        {
            AssertionHelper.NotNull(httpStreamResponseData, "httpStreamResponseData");
            AssertionHelper.NotNull(metadata, "metadata");

            // The result takes ownership of the response and must have NotifyOfCompletion called
            // to release it.
            return new UriUserPhotoDownloadInitializationResult(httpStreamResponseData, metadata);
        }
    }
}
