namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Defines a strategy to obtain a user photo downloader for individual photo identifiers.
    /// </summary>
    internal sealed class UserPhotoDownloadStrategy : IUserPhotoDownloadStrategy
    {
        /// <summary>
        /// The user photo downloader for URI sourced user photos.
        /// </summary>
        private readonly IUserPhotoDownloader uriUserPhotoDownloader;

        /// <summary>
        /// The user photo downloader for Active Directory sourced user photos.
        /// </summary>
        private readonly IUserPhotoDownloader activeDirectoryUserPhotoDownloader;

        /// <summary>
        /// The user photo downloader for Exchange sourced user photos.
        /// </summary>
        private readonly IUserPhotoDownloader exchangeUserPhotoDownloader;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPhotoDownloadStrategy"/> class.
        /// </summary>
        /// <param name="uriUserPhotoDownloader">
        /// The user photo downloader for URI sourced user photos.
        /// </param>
        /// <param name="activeDirectoryUserPhotoDownloader">
        /// The user photo downloader for Active Directory sourced user photos.
        /// </param>
        /// <param name="exchangeUserPhotoDownloader">
        /// The user photo downloader for Exchange sourced user photos.
        /// </param>
        /// <remarks>
        /// These are supplied to the constructor so that the strategy can return the same instance against multiple calls to the <see cref="GetUserPhotoDownloader"/> method.
        /// </remarks>
        public UserPhotoDownloadStrategy(IUserPhotoDownloader uriUserPhotoDownloader, IUserPhotoDownloader activeDirectoryUserPhotoDownloader, IUserPhotoDownloader exchangeUserPhotoDownloader)
        {
            // All three downloaders are required up front so that every recognized identifier type
            // always has a downloader to return.
            AssertionHelper.NotNull(uriUserPhotoDownloader, "uriUserPhotoDownloader");
            AssertionHelper.NotNull(activeDirectoryUserPhotoDownloader, "activeDirectoryUserPhotoDownloader");
            AssertionHelper.NotNull(exchangeUserPhotoDownloader, "exchangeUserPhotoDownloader");

            this.uriUserPhotoDownloader = uriUserPhotoDownloader;
            this.activeDirectoryUserPhotoDownloader = activeDirectoryUserPhotoDownloader;
            this.exchangeUserPhotoDownloader = exchangeUserPhotoDownloader;
        }

        /// <summary>
        /// Gets a user photo downloader that is responsible handling a photo identifier.
        /// </summary>
        /// <param name="photoId">
        /// The photo identifier.
        /// </param>
        /// <returns>
        /// The user photo downloader.
        /// </returns>
        public IUserPhotoDownloader GetUserPhotoDownloader(IPhotoId photoId)
        {
            AssertionHelper.NotNull(photoId, "photoId");

            // Type checks run in order and the first match wins, so an identifier type deriving
            // from more than one of these would go to the earliest branch.
            if (photoId is UriPhotoId)
            {
                // The same instance is returned on every call, so downloaders must support being
                // shared across concurrent downloads.
                return this.uriUserPhotoDownloader;
            }

            if (photoId is ActiveDirectoryPhotoId)
            {
                return this.activeDirectoryUserPhotoDownloader;
            }

            if (photoId is ExchangePhotoId)
            {
                return this.exchangeUserPhotoDownloader;
            }

            // Any identifier type not listed above is rejected here; adding a new photo source
            // needs a new branch and downloader.
            throw new ArgumentException($"Unable to obtain user photo downloader for unrecognized photo ID {photoId}.");
        }
    }
}
