using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.UserPhotos
{
    /// <summary>
    /// This stands in where the connector offers no photo transfer: every call throws
    /// NotSupportedException, and setting the photo is never permitted, so the permission event
    /// is never raised.
    /// </summary>
    internal sealed class DisabledUserPhotoTransferManager : IUserPhotoTransferManager
    {
        public event EventHandler<SetUserPhotoPermissionChangedEventArgs> SetUserPhotoPermissionChanged
        {
            add { }
            remove { }
        }

        public void Dispose()
        {
        }

        public Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(IPhotoId photoId)
        {
            throw new NotSupportedException("Downloading user photos is not supported by this connector.");
        }

        public Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("Setting the user photo is not supported by this connector.");
        }
    }
}
