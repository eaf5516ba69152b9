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
    /// Downloads user photos from an Exchange mailbox through the GetUserPhoto REST call of
    /// Exchange Web Services.
    /// </summary>
    internal sealed class ExchangeUserPhotoDownloader : AbstractHttpUserPhotoDownloader
    {
        /// <summary>
        /// The largest photo size Exchange serves.
        /// </summary>
        private const string PhotoSize = "HR648x648";

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeUserPhotoDownloader"/> class.
        /// </summary>
        /// <param name="httpClient">
        /// The HTTP client to use during initialization.
        /// </param>
        public ExchangeUserPhotoDownloader(IHttpClient httpClient)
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

            ExchangePhotoId exchangePhotoId = photoId as ExchangePhotoId;

            if (exchangePhotoId == null)
            {
                throw new ArgumentException($"Unable to initialize Exchange user photo download as the photo ID type {photoId.GetType()} was not recognised.");
            }

            return $"{exchangePhotoId.ExchangeBaseUrl.TrimEnd('/')}/s/GetUserPhoto?email={Uri.EscapeDataString(exchangePhotoId.EmailAddress)}&size={PhotoSize}";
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

            return new ExchangeUserPhotoDownloadInitializationResult(httpStreamResponseData, metadata);
        }
    }
}
