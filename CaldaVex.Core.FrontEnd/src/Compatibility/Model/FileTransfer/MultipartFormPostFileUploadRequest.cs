/*
 * Wraps an uploaded multipart form body for one chat and batch, and hands each file it contains to
 * an upload delegate.
 */
using System.IO;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.StreamHandling;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;

public sealed class MultipartFormPostFileUploadRequest : IBatchFileUploadRequest
{
    private const int StreamReaderBufferSize = 1024;

    public MultipartFormPostFileUploadRequest(string chatId, string batchId, Stream multipartStream)
    {
        ChatId = chatId;
        BatchId = batchId;
        ContentStream = multipartStream;
    }

    public string BatchId { get; }

    public string ChatId { get; }

    public Stream ContentStream { get; }

    /// <summary>
    /// Does nothing when the stream is null.
    /// </summary>
    public void Close()
    {
        ContentStream?.Close();
    }

    /// <summary>
    /// Builds a fresh processor chain on each call, reading through a 1024-byte buffer. For each
    /// file name and stream pair that the processor reports, the delegate also receives this
    /// request's ChatId and BatchId. The log line is written only after ProcessMultipartStreamAsync
    /// has completed.
    /// </summary>
    public async Task ProcessFilesAsync(FileUploadAsync uploadDelegate)
    {
        var subStreamFactory = new SubStreamFactory();
        var asyncStreamReader = new AsyncStreamReader(StreamReaderBufferSize);
        var uploadProcessor =
            new MultipartFormPostFileUploadProcessor(
                new MultipartMessageProcessor(subStreamFactory, asyncStreamReader));

        await uploadProcessor.ProcessMultipartStreamAsync(ContentStream,
            (fileName, fileStream) => uploadDelegate(ChatId, fileName, BatchId, fileStream));

        Logger.Verbose("End of file stream for upload to '{0}'.", ChatId);
    }

    public override string ToString()
    {
        return $"[Multipart File Upload Request: Chat ID='{ChatId}', Batch ID='{BatchId}']";
    }
}
