using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WebService;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    /// <summary>
    /// Downloads a file of a chat room from the file store: a download token is fetched for the
    /// file, its size read, and its content fetched chunk by chunk into memory. The file ID is the
    /// link an upload formed, "ma-filelink://host/room GUID/repository file name/file name/".
    /// </summary>
    internal sealed class DownloadFileAsyncOperation : AbstractAsyncOperation<FileTransferResponse>
    {
        private readonly string fileId;
        private readonly string chatId;
        private readonly IWrappedGroupChatEndpoint groupChatEndpoint;
        private readonly IFileTransferClient fileTransferClient;
        private readonly IWrappedFileServiceClientFactory fileServiceClientFactory;
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public DownloadFileAsyncOperation(string fileId,
                                          string chatId,
                                          IWrappedGroupChatEndpoint groupChatEndpoint,
                                          IFileTransferClient fileTransferClient,
                                          IWrappedFileServiceClientFactory fileServiceClientFactory,
                                          IFileSizeDescriptionGenerator fileSizeDescriptionGenerator)
        {
            AssertionHelper.NotNullOrEmpty(fileId, "fileId");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertionHelper.NotNull(groupChatEndpoint, "groupChatEndpoint");
            AssertionHelper.NotNull(fileTransferClient, "fileTransferClient");
            AssertionHelper.NotNull(fileServiceClientFactory, "fileServiceClientFactory");
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, "fileSizeDescriptionGenerator");

            this.fileId = fileId;
            this.chatId = chatId;
            this.groupChatEndpoint = groupChatEndpoint;
            this.fileTransferClient = fileTransferClient;
            this.fileServiceClientFactory = fileServiceClientFactory;
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
        }

        protected override void OnComplete()
        {
            if (Promise.IsCanceled)
            {
                try
                {
                    cancellationTokenSource.Cancel();
                }
                catch (AggregateException ex)
                {
                    Logger.Verbose("An error occurred while cancelling the download of file '{0}' from '{1}'. See the exception for details.", ex.Flatten(), fileId, chatId);
                }
            }
            cancellationTokenSource.Dispose();
        }

        protected override async void DoProcess()
        {
            Logger.Info("Beginning processing of operation to download file '{0}' from chat room '{1}'.", fileId, chatId);

            Uri chatRoomUri;
            Guid chatRoomGuid;
            string repositoryFileName;
            string fileName;

            try
            {
                chatRoomUri = ChatIdHelper.CreateNormalizedUri(chatId, ChatType.Group);
                chatRoomGuid = new Guid(chatRoomUri.AbsolutePath.Trim('/'));

                // The path of the link holds the room GUID, the repository file name and the file
                // name, in that order.
                string[] segments = new Uri(fileId).AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length < 3)
                {
                    throw new FormatException("The file ID does not hold a repository file name and a file name.");
                }

                repositoryFileName = Uri.UnescapeDataString(segments[1]);
                fileName = Uri.UnescapeDataString(segments[2]);
            }
            catch (FormatException ex)
            {
                CompleteWithException(new ArgumentException("Failed to download file '" + fileId + "' from chat '" + chatId + "' as an ID is in an invalid format. See the inner exception for details.", ex));
                return;
            }
            catch (ArgumentException ex)
            {
                CompleteWithException(new ArgumentException("Failed to download file '" + fileId + "' from chat '" + chatId + "' as an ID is not valid. See the inner exception for details.", ex));
                return;
            }
            catch (InvalidOperationException ex)
            {
                CompleteWithException(new ArgumentException("Failed to download file '" + fileId + "' from chat '" + chatId + "' as an ID represents a relative URI. See the inner exception for details.", ex));
                return;
            }

            try
            {
                WrappedGetFileTokenReply getTokenReply =
                    await groupChatEndpoint.GetFileTokenAsync(chatRoomUri, repositoryFileName, WrappedGetFileTokenCommandType.Download);

                string fileToken = getTokenReply.Token;

                // As for uploads, no token means the room does not allow file transfer.
                if (string.IsNullOrEmpty(fileToken))
                {
                    CompleteWithException(new FileTransferException($"Cannot download file '{fileName}' as file transfer is not enabled for chat room '{chatRoomUri}'.", FileTransferFailureReason.Disabled));
                    return;
                }

                Uri fileServiceUri = getTokenReply.FileStoreUri;

                Logger.Verbose("Retrieved file token, file store URI as '{0}'.", fileServiceUri);

                using (IWrappedFileServiceClient fileServiceClient = fileServiceClientFactory.CreateFileServiceClient(fileServiceUri))
                {
                    long fileSizeBytes = await fileServiceClient.GetFileSizeAsync(fileToken, chatRoomGuid, repositoryFileName);
                    int chunkSizeBytes = await fileServiceClient.GetMaxRequestContentInKbAsync() * 1024;

                    Logger.Verbose("Beginning download of file '{0}' of {1} bytes in chunks of {2} bytes.", fileName, fileSizeBytes, chunkSizeBytes);

                    var content = new MemoryStream();
                    long offset = 0;
                    while (offset < fileSizeBytes)
                    {
                        int count = (int)Math.Min(chunkSizeBytes, fileSizeBytes - offset);
                        using (Stream chunk = await fileTransferClient.DownloadChunkAsync(fileServiceUri.AbsoluteUri, fileToken, chatRoomGuid.ToString(), repositoryFileName, offset, count, cancellationTokenSource.Token))
                        {
                            await chunk.CopyToAsync(content);
                        }

                        // A chunk that added nothing would loop for ever, so the file is taken to
                        // have ended.
                        if (content.Length == offset)
                        {
                            break;
                        }

                        offset = content.Length;
                    }

                    content.Position = 0;

                    Logger.Info("Downloaded file '{0}' of {1} bytes from chat room '{2}'.", fileName, content.Length, chatRoomUri);

                    string fileSizeDescription = fileSizeDescriptionGenerator.GenerateFileSizeDescription(content.Length);
                    IEnumerable<IFileMetadata> fileMetadata = EnumerableUtilities.CreateEnumerable<IFileMetadata>(
                        new FileNameMetadata(fileName), new FileContentMetadata(content), new FileContentLengthMetadata(content.Length), new FileSizeMetadata(content.Length, fileSizeDescription));

                    CompleteWithResult(new FileTransferResponse(new GroupConversationFileId(fileId), chatRoomUri.AbsoluteUri, fileMetadata, new AsyncCompletionHandle()));
                }
            }
            catch (InvalidOperationException ex)
            {
                CompleteWithException(new InvalidOperationException($"Failed to download file '{fileName}' from chat room '{chatRoomUri}' as an inner operation failed due to an invalid state. See the inner exception for details.", ex));
            }
            catch (WrappedCommandFailedException ex)
            {
                CompleteWithException(new FileTransferException($"Failed to download file '{fileName}' from chat room '{chatRoomUri}' as the file token could not be retrieved. See the inner exception for details.", ex, FileTransferFailureReason.Unknown));
            }
            catch (WrappedChatServerConnectionException ex)
            {
                CompleteWithException(new FileTransferException($"Failed to download file '{fileName}' from chat room '{chatRoomUri}' due to a connectivity issue. See the inner exception for details.", ex, FileTransferFailureReason.Communication));
            }
            catch (WrappedRealTimeException ex)
            {
                CompleteWithException(new FileTransferException($"Failed to download file '{fileName}' from chat room '{chatRoomUri}' as communicating with the server failed. See the inner exception for details.", ex, FileTransferFailureReason.Communication));
            }
            catch (FileTransferWebOperationException ex)
            {
                CompleteWithException(new FileTransferException(
                    $"Failed to download file '{fileName}' from chat room '{chatRoomUri}' as the download failed during transfer. See the inner exception for details.",
                    ex,
                    ex.FailureReason == FileTransferWebOperationFailureReason.NotFound ? FileTransferFailureReason.NotFound : FileTransferFailureReason.Communication));
            }
            catch (FileTransferException ex)
            {
                CompleteWithException(ex);
            }
            catch (TaskCanceledException ex)
            {
                CompleteWithException(ex);
            }
            catch (TimeoutException ex)
            {
                CompleteWithException(new TimeoutException($"Failed to download file '{fileName}' from chat room '{chatRoomUri}' as the download timed out. See the inner exception for details.", ex));
            }
        }
    }
}
