/*
 * Picks the photo downloader to use for a given photo id.
 */
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.UserPhotos
{
    internal interface IUserPhotoDownloadStrategy
    {
        IUserPhotoDownloader GetUserPhotoDownloader(IPhotoId photoId);
    }
}
