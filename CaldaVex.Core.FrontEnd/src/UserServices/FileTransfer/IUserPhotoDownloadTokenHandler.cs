namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    /// <summary>
    /// An object capable of creating photo handle tokens that can be provided to users to retrieve.
    /// specific photos.
    public interface IUserPhotoDownloadTokenHandler
    {
        /// <summary>
        /// Create a photo download token based on the specified photo ID.
        /// </summary>
        /// <param name="photoId">The identifier of the photo to retrieve.</param>
        /// <returns>The download token.</returns>
        string CreateFileDownloadToken(string photoId);

        /// <summary>
        /// Retrieve the parameters contained within a photo download token.
        /// </summary>
        /// <param name="userPhotoDownloadToken">The photo download token to unpack.</param>
        /// <returns>The photo downlaod parameters.</returns>
        string GetUserPhotoId(string userPhotoDownloadToken);
    }
}
