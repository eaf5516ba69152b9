/*
 * Describes a downloaded file and its content stream, and signals when the consumer has finished
 * with it. SetAsCompleted runs the optional completion action and then raises Completed, each at
 * most once however often it is called and from however many threads. The parameterless
 * constructor leaves every property at its default, so ContentLength is 0 there rather than -1.
 */
using System;
using System.IO;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;

public class FileDownloadResponse : IFileDownloadResponse
{
    private readonly object completedLock = new object();
    private readonly Action completionAction;
    private volatile bool isCompleted;

    public FileDownloadResponse()
    {
    }

    /// <summary>
    /// A length of -1 marks the size as unknown, and ToString prints it as "unknown".
    /// </summary>
    public FileDownloadResponse(string fileName, Stream fileContents, string chatId, string fileId) : this(fileName, -1,
        fileContents, chatId, fileId, null)
    {
    }

    public FileDownloadResponse(string fileName, long contentLength, Stream fileContents, string chatId, string fileId,
        Action completionAction)
    {
        FileName = fileName;
        ContentLength = contentLength;
        FileContents = fileContents;
        ChatId = chatId;
        FileId = fileId;
        this.completionAction = completionAction;
    }

    public event EventHandler<EventArgs> Completed;

    public long ContentLength { get; }

    public string ContentType { get; set; }

    public string FileId { get; }

    public bool Faulted { get; protected set; }

    public Stream FileContents { get; }

    public string FileName { get; }

    public string ChatId { get; }

    public void SetAsCompleted()
    {
        // Only the first caller sets the flag under the lock, and later callers return at once;
        // the action and the event then run outside the lock, so handlers never hold it.
        lock (completedLock)
            if (isCompleted)
                return;
            else
                isCompleted = true;

        completionAction?.Invoke();

        EventUtilities.SafeRaise(this, ref Completed, EventArgs.Empty);
    }

    public override string ToString()
    {
        return "[File Download Response: File ID='" + FileId + "', Chat ID='" + ChatId + "', File Name='" + FileName +
               "', Size='" + (ContentLength == -1 ? "unknown" : ContentLength.ToString()) + "'";
    }
}
