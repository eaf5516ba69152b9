/*
 * Starts file and user photo downloads, uploads a file to a chat from a stream, and sets the
 * user's photo from a stream.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices
{
    public interface IFileTransferManager
    {
        Task<FileDownloadInitializationResult> InitializeFileDownloadAsync(string fileId, string chatId);
        Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(string photoId);

        Task<FileUploadResult> UploadFileAsync(string fileName, string chatId, Stream fileStream);
        /// <summary>
        /// This is the only operation here that takes a CancellationToken, and it returns no
        /// result, unlike the upload above.
        /// </summary>
        Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken);
    }
}
