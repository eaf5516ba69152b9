/*
 * Represents a failed download as a faulted FileDownloadResponse that also carries an error type
 * and an error code.
 */
using System.IO;
using System.Text;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;

public sealed class FileDownloadErrorResponse : FileDownloadResponse
{
    private const string Message = "Download failed";

    public FileDownloadErrorResponse()
    {
        Faulted = true;
    }

    /// <summary>
    /// Passes fileId as the file name and the UTF-8 bytes of the fixed message as the contents; the
    /// base sets the length to -1 and no completion action.
    /// </summary>
    public FileDownloadErrorResponse(string chatId, string fileId, ErrorType errorType, ErrorCode errorCode) : base(
        fileId, new MemoryStream(Encoding.UTF8.GetBytes(Message)), chatId, fileId)
    {
        ErrorType = errorType;
        ErrorCode = errorCode;
        Faulted = true;
    }

    public ErrorType ErrorType { get; }

    public ErrorCode ErrorCode { get; }

    public override string ToString()
    {
        return $"[File Download Error Response: File ID='{FileId}', Chat ID='{ChatId}'";
    }
}
