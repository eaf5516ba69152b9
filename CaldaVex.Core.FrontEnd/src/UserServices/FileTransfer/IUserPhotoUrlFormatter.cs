namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    using Collaboration.Model.Users;

    /// <summary>
    /// An object capable of formatting URLs for user photos.
    internal interface IUserPhotoUrlFormatter
    {
        /// <summary>
        /// Returns the URL for the user photo.
        /// </summary>
        /// <param name="photoId">A photo id.</param>
        /// <returns>The url with the specified format.</returns>
        string GetUserPhotoUrl(IPhotoId photoId);
    }
}
