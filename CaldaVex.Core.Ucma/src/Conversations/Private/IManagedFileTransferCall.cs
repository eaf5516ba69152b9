/*
 * Defines the states of a file transfer call and the interface of a call that runs one. The call
 * extends IWrappedCall and IEventWrapper, raises FileTransferStateChanged, and exposes the file
 * name, a long file size, and whether the local side sends. It establishes a transfer from a name,
 * size and transfer id, reports progress and success, starts a download that yields a Stream or an
 * upload that consumes one, and cancels a download.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    public enum FileTransferCallState
    {
        Idle,
        Incoming,
        Accepting,
        Declined,
        Establishing,
        Established,
        StartDownload,
        Sending,
        Sent,
        Success,
        Failure,
        Cancelling,
        CancelledLocally,
        CancelledRemotely,
        Disposed
    }

    public interface IManagedFileTransferCall : IWrappedCall, IEventWrapper, IDisposable
    {
        event EventHandler<StateChangedEventArgs<FileTransferCallState>> FileTransferStateChanged;

        FileTransferCallState FileTransferState { get; }

        string FileName { get; }

        long FileSize { get; }

        bool IsSender { get; }

        Task EstablishAsync(string fileName, long fileSize, string fileTransferId);

        Task ReportSuccessStatusAsync();

        Task ReportFileProgressAsync(long bytesReceived);

        Task<Stream> StartFileDownloadAsync();

        Task StartFileUploadAsync(Stream stream);

        Task CancelFileDownloadAsync();
    }
}
