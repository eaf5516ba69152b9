/*
 * Read view of a file download result: content stream, length, identifiers and a Faulted flag.
 * Only ContentType can be set.
 */
using System.IO;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer
{
    public interface IFileDownloadResponse
    {
        long ContentLength { get; }
        string ContentType { get; set; }
        string FileId { get; }
        bool Faulted { get; }
        Stream FileContents { get; }
        string FileName { get; }
        string ChatId { get; }
    }
}
