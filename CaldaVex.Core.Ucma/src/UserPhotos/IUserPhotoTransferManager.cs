using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.UserPhotos
{
    /// <summary>
    /// Manages setting and downloading the user's photo.
    /// </summary>
    internal interface IUserPhotoTransferManager : IDisposable
    {
        /// <summary>
        /// Raised when permission to set the user's photo changes; check it before calling
        /// SetUserPhotoAsync. The download method returns the downloaded content and, where photo
        /// changes can be notified, an update source. Setting a photo reads the given stream and
        /// can be cancelled with the token.
        /// </summary>
        event EventHandler<SetUserPhotoPermissionChangedEventArgs> SetUserPhotoPermissionChanged;

        /// <summary>
        /// Attempts to download the user's photo and places a task that can be monitored with the result for the asynchronous operation into a variable.
        /// </summary>
        /// <param name="photoId">The unique identifier of the user's photo.</param>
        /// <returns>A task whose result will be an object that contains any downloaded content and an update if notifications for photo changes are supported.</returns>
        Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId);


        /// <summary>
        /// Sets the user's photo.
        /// </summary>
        /// <param name="content">The content of the user's photo.</param>
        /// <param name="cancellationToken">A token that can be used to cancel the asynchronous operation.</param>
        Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken);
    }
}
