/*
 * Wraps one uploaded file stream with its chat, file name and batch, and hands it to an upload
 * delegate.
 */
using System.IO;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;

public sealed class SingleFileUploadRequest : IBatchFileUploadRequest
{
    public SingleFileUploadRequest(string chatId, string filename, string batchId, Stream contentStream)
    {
        ChatId = chatId;
        BatchId = batchId;
        Filename = filename;
        ContentStream = contentStream;
    }

    public string BatchId { get; }

    public string ChatId { get; }

    public Stream ContentStream { get; }

    public string Filename { get; }

    public void Close()
    {
        ContentStream?.Close();
    }

    /// <summary>
    /// Calls the delegate once, and only when the stream, the file name and the chat id are all
    /// non-null; BatchId may be null. Otherwise nothing is uploaded and a completed task is
    /// returned.
    /// </summary>
    public Task ProcessFilesAsync(FileUploadAsync uploadDelegate)
    {
        if (ContentStream is not null && Filename is not null && ChatId is not null)
            return uploadDelegate(ChatId, Filename, BatchId, ContentStream);
        return Task.CompletedTask;
    }

    public override string ToString()
    {
        return "[Single File Upload Request: Chat ID='" + ChatId + "', File Name='" + Filename + "', Batch ID='"
               + BatchId + "']";
    }
}
