namespace CaldaVex.Core.Ucma.UserPhotos
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.ActiveDirectory;

    /// <summary>
    /// Downloads user photos from the thumbnailPhoto attribute of the user's Active Directory
    /// account.
    /// </summary>
    internal sealed class ActiveDirectoryUserPhotoDownloader : IUserPhotoDownloader
    {
        /// <summary>
        /// The provider that reads the photo attribute.
        /// </summary>
        private readonly IActiveDirectoryUserAttributeProvider activeDirectoryUserAttributeProvider;

        /// <summary>
        /// The detector that tells the media type from the photo bytes.
        /// </summary>
        private readonly ImageFormatDetector imageFormatDetector;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryUserPhotoDownloader"/> class.
        /// </summary>
        /// <param name="activeDirectoryUserAttributeProvider">
        /// The provider that reads the photo attribute.
        /// </param>
        /// <param name="imageFormatDetector">
        /// The detector that tells the media type from the photo bytes.
        /// </param>
        public ActiveDirectoryUserPhotoDownloader(IActiveDirectoryUserAttributeProvider activeDirectoryUserAttributeProvider, ImageFormatDetector imageFormatDetector)
        {
            AssertionHelper.NotNull(activeDirectoryUserAttributeProvider, "activeDirectoryUserAttributeProvider");
            AssertionHelper.NotNull(imageFormatDetector, "imageFormatDetector");

            this.activeDirectoryUserAttributeProvider = activeDirectoryUserAttributeProvider;
            this.imageFormatDetector = imageFormatDetector;
        }

        /// <summary>
        /// Initializes downloading for a user photo identifier by reading the photo from Active Directory.
        /// </summary>
        /// <param name="photoId">
        /// The photo identifier.
        /// </param>
        public async Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId)
        {
            AssertionHelper.NotNull(photoId, "photoId");

            ActiveDirectoryPhotoId activeDirectoryPhotoId = photoId as ActiveDirectoryPhotoId;

            if (activeDirectoryPhotoId == null)
            {
                throw new ArgumentException($"Unable to initialize Active Directory user photo download as the photo ID type {photoId.GetType()} was not recognised.");
            }

            byte[] photo;

            try
            {
                photo = await this.activeDirectoryUserAttributeProvider.GetUserPhotoAsync(activeDirectoryPhotoId.UserId);
            }
            catch (ActiveDirectoryMetadataSearchException exception)
            {
                throw new UserPhotoDownloadException(
                    $"Unable to download user photo '{photoId}' as the Active Directory search failed. See the inner exception for details.",
                    exception,
                    UserPhotoDownloadFailureReason.ConnectionFailure);
            }

            if (photo == null || photo.Length == 0)
            {
                throw new UserPhotoDownloadException(
                    $"Unable to download user photo '{photoId}' as the Active Directory account holds no photo.",
                    UserPhotoDownloadFailureReason.FileNotFound);
            }

            string mediaType = this.imageFormatDetector.GetMediaType(photo);

            if (mediaType == null)
            {
                throw new UserPhotoDownloadException(
                    $"Unable to download user photo '{photoId}' as the Active Directory photo is not an image of a known format.",
                    UserPhotoDownloadFailureReason.InvalidResponse);
            }

            Logger.Verbose("Handling read of Active Directory user photo '{0}' of '{1}' bytes and media type '{2}' by marshalling result.", photoId, photo.Length, mediaType);

            return new ActiveDirectoryUserPhotoDownloadInitializationResult(photo, new MediaTypeMetadata(mediaType).ToEnumerable());
        }
    }
}
