/*
 * Defines a batch upload identified by a batch id and a chat id, plus two delegate shapes for
 * uploading one file from a stream. ProcessFilesAsync accepts only the asynchronous shape, which
 * returns a bool.
 */
using System.IO;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer
{
    public delegate bool FileUpload(string recipient, string fileName, string batchId, Stream fileContents);
    public delegate Task<bool> FileUploadAsync(string recipient, string fileName, string batchId, Stream fileContents);
    
    public interface IBatchFileUploadRequest
    {
        string BatchId { get; }
        string ChatId { get; }
        void Close();
        Task ProcessFilesAsync(FileUploadAsync uploadDelegate);
    }
}
