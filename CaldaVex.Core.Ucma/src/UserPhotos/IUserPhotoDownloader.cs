/*
 * Starts a photo download for a photo id and returns an initialization result asynchronously.
 */
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.UserPhotos
{
    internal interface IUserPhotoDownloader
    {
        Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId);
    }
}
