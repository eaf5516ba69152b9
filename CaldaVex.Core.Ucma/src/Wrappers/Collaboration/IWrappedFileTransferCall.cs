/*
 * Declares a file transfer call. It is established for a remote user with the file name, size,
 * transfer id and request id. It sends messages of a WrappedMessageType and hands out download or
 * upload streams. Incoming messages arrive through CallMessageReceived, wrapped in
 * ConsumableEventArgs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mime;

using System.Threading.Tasks;

using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedFileTransferCall : IWrappedCall, IEventWrapper
    {
        event EventHandler<EventArgs> NegotationCompleted;
        event EventHandler<ConsumableEventArgs<WrappedCallMessageReceivedEventArgs>> CallMessageReceived;

        IEnumerable<WrappedMimePartContentDescription> InvitationMimeParts { get; }

        Task EstablishAsync(string remoteUserId, string fileName, long fileSize, string fileTransferId, int requestId);
        Task SendMessageAsync(ContentType contentType, WrappedMessageType messageType, byte[] messageBody);
        Task<Stream> GetDownloadStreamAsync();
        /// <summary>
        /// GetUploadStreamAsync, unlike GetDownloadStreamAsync, takes a requestId.
        /// </summary>
        Task<Stream> GetUploadStreamAsync(int requestId);
    }

    public enum WrappedMessageType
    {
        Message,
        Info,
        Options,
        BeNotify,
        Service,
        Notify
    }
}
