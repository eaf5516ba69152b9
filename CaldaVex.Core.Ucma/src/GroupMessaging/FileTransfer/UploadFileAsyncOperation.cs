/*
 * Uploads a stream as a file into a group chat room and completes with a file link and metadata.
 * DoProcess turns the chat ID into a normalized room URI and GUID, asks the group chat endpoint
 * for an upload token and a file store URI, and then awaits UploadFileAsync. UploadFileAsync gets
 * a unique file name and size limits from a file service client and streams the content in chunks
 * through the file transfer client. Failures at each stage are wrapped with a message and, for
 * FileTransferException, a failure reason, and then reported through CompleteWithException. All
 * chunk appends share one cancellation token, which OnComplete cancels when the promise is
 * canceled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Common.Wcf;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WebService;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    internal sealed class UploadFileAsyncOperation : AbstractAsyncOperation<FileTransferResponse>
    {
        /// <summary>
        /// The placeholders are the chat server host, the room GUID, the unique server file name
        /// and the original file name, in that order.
        /// </summary>
        private const string FileUrlTemplate = "ma-filelink://{0}/{1}/{2}/{3}/";
        private readonly string fileName;
        private readonly string chatId;
        /// <summary>
        /// Owned by this operation: UploadFileAsync closes it on every path, so the caller cannot
        /// reuse it afterwards.
        /// </summary>
        private readonly Stream content;
        private readonly IWrappedGroupChatEndpoint groupChatEndpoint;
        private readonly IWrappedFileServiceClientFactory fileServiceClientFactory;
        private readonly IFileTransferClient fileTransferClient;
        /// <summary>
        /// Created per operation. Its token is passed to every chunk append, and OnComplete
        /// disposes it.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;

        public UploadFileAsyncOperation(string fileName,
                                        string chatId,
                                        Stream content,
                                        IWrappedGroupChatEndpoint groupChatEndpoint,
                                        IFileTransferClient fileTransferClient,
                                        IWrappedFileServiceClientFactory fileServiceClientFactory,
                                        IFileSizeDescriptionGenerator fileSizeDescriptionGenerator)
        {
            AssertionHelper.NotNullOrEmpty(fileName, "fileName");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertionHelper.NotNull(content, "content");
            AssertionHelper.NotNull(groupChatEndpoint, "groupChatEndpoint");
            AssertionHelper.NotNull(fileTransferClient, "fileTransferClient");
            AssertionHelper.NotNull(fileServiceClientFactory, "fileServiceClientFactory");
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, "fileSizeDescriptionGenerator");

            this.fileName = fileName;
            this.chatId = chatId;
            this.content = content;
            this.groupChatEndpoint = groupChatEndpoint;
            this.fileServiceClientFactory = fileServiceClientFactory;
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
            this.fileTransferClient = fileTransferClient;
            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// The token is canceled only when the promise itself was canceled, but the source is
        /// disposed on every completion.
        /// </summary>
        protected override void OnComplete()
        {
            if (Promise.IsCanceled)
            {
                try
                {
                    // Cancel runs the callbacks registered on the token and collects their
                    // exceptions into an AggregateException. Such a failure is only logged, so
                    // disposal below still happens.
                    cancellationTokenSource.Cancel();
                }
                catch (AggregateException ex)
                {
                    Logger.Verbose(
                        /* language=text */
                        "An error occurred while cancelling the cancellation token while handling completion of the request to upload file '{0}' to '{1}'. See the exception for details.", ex.Flatten(),
                            fileName, chatId);
                }
            }
            cancellationTokenSource.Dispose();
        }

        /// <summary>
        /// Because the method is async void, results and errors reach callers only through
        /// CompleteWithResult or CompleteWithException. The catch blocks below translate each
        /// failure before completing.
        /// </summary>
        protected override async void DoProcess()
        {
            Logger.Info(
                /* language=text */ "Beginning processing of operation to upload file '{0}' to chat room '{1}'.",
                    fileName, chatId);

            Uri chatRoomUri;
            Guid chatRoomGuid;
        
            try
            {
                chatRoomUri = ChatIdHelper.CreateNormalizedUri(chatId, ChatType.Group);
                // The GUID is the URI path with its slashes trimmed, so a path of "/<guid>/"
                // yields "<guid>". The Guid constructor throws FormatException or
                // OverflowException on malformed text.
                chatRoomGuid = new Guid(chatRoomUri.AbsolutePath.Trim('/'));
            }
            catch (FormatException ex)
            {
                CompleteWithException(new ArgumentException(/* language=text */ "Failed to resolve the GUID from the chat ID '" + chatId + "' as the ID is in an invalid format. See the inner exception for details.", ex));
                // Each catch returns right after completing, so nothing below runs without a room
                // URI and GUID.
                return;
            }
            catch (ArgumentException ex)
            {
                CompleteWithException(new ArgumentException(/* language=text */ "Failed to resolve the GUID from the chat ID '" + chatId + "' as the ID is null. See the inner exception for details.", ex));
                return;
            }
            catch (OverflowException ex)
            {
                CompleteWithException(new ArgumentException(/* language=text */ "Failed to resolve the GUID from the chat ID '" + chatId + "' as the ID is in an invalid format. See the inner exception for details.", ex));
                return;
            }
            catch (InvalidOperationException ex)
            {
                CompleteWithException(new ArgumentException(/* language=text */ "Failed to resolve the GUID from the chat ID '" + chatId + "' as the ID represents a relative URI. See the inner exception for details.", ex));
                return;
            }

            Logger.Verbose(
                /* language=text */ "Retrieved GUID for chat room '{0}' as '{1}'.",
                chatRoomUri, chatRoomGuid);

            try
            {
                // The Upload command type asks for a token that permits writing a file to this
                // room.
                WrappedGetFileTokenReply getTokenReply =
                    await
                    groupChatEndpoint.GetFileTokenAsync(chatRoomUri, fileName, WrappedGetFileTokenCommandType.Upload);

                string fileToken = getTokenReply.Token;

                // A null or empty token is taken to mean that uploads are disabled for the room,
                // which gives the Disabled reason.
                if (string.IsNullOrEmpty(fileToken))
                {
                    CompleteWithException(
                        new FileTransferException(
                            string.Format(/* language=text */ "Cannot upload file '{0}' as uploads are not enabled for chat room '{1}'.", 
                                fileName, chatRoomUri), 
                            FileTransferFailureReason.Disabled));
                    return;
                }

                Uri fileServiceUri = getTokenReply.FileStoreUri;

                Logger.Verbose(
                    /* language=text */ "Retrieved file token, file store URI as '{0}'.",
                    fileServiceUri);
                
                // A new file service client is built for the returned store URI. UploadFileAsync
                // disposes it in its finally block.
                FileTransferResponse response =
                    await
                    UploadFileAsync(fileServiceUri.AbsoluteUri, fileToken, chatRoomUri, chatRoomGuid.ToString(),
                                    fileServiceClientFactory.CreateFileServiceClient(fileServiceUri));
                CompleteWithResult(response);
            }
            catch (ArgumentException ex)
            {
                CompleteWithException(new FileTransferException(string.Format(/* language=text */ "Cannot upload file '{0}' to chat room '{1}' due to an invalid argument. See the inner exception for details.", fileName, chatRoomUri), ex, FileTransferFailureReason.Unknown));
            }
            catch (InvalidOperationException ex)
            {
                CompleteWithException(new InvalidOperationException(string.Format(/* language=text */ "Failed to upload file '{0}' to chat room '{1}' as an inner operation failed due to an invalid state. See the inner exception for details.", fileName, chatRoomUri), ex));
            }
            catch (WcfRequestException ex)
            {
                CompleteWithException(new FileTransferException(string.Format(/* language=text */ "Failed to upload file '{0}' to chat room '{1}' as the communication with the file store failed. See the inner exception for details.", fileName, chatRoomUri), ex, FileTransferFailureReason.Communication));
            }
            catch (WrappedCommandFailedException ex)
            {
                CompleteWithException(new FileTransferException(string.Format(/* language=text */ "Failed to upload file '{0}' to chat room '{1}' as the file token could not be retrieved due to an error occurring on the server while processing the request. See the inner exception for details.", fileName, chatRoomUri), ex, FileTransferFailureReason.Unknown));
            }
            catch (WrappedChatServerConnectionException ex)
            {
                CompleteWithException(new FileTransferException(string.Format(/* language=text */ "Failed to upload file '{0}' to chat room '{1}' as the file token could not be retrieved due to connectivity issue. See the inner exception for details.", fileName, chatRoomUri), ex, FileTransferFailureReason.Communication));
            }
            catch (WrappedRealTimeException ex)
            {
                CompleteWithException(
                    new FileTransferException(
                        string.Format(/* language=text */ "Failed to upload file '{0}' to chat room '{1}' as the file token could not be retrieved due to an error occurring while communicating with the server. See the inner exception for details.", fileName, chatRoomUri), ex, FileTransferFailureReason.Communication));
            }
            catch (FileTransferWebOperationException ex)
            {
                // Protocol and Communication failures of the transfer itself map to
                // Communication; only NotFound keeps its own reason and everything else becomes
                // Unknown.
                CompleteWithException(new FileTransferException(
                    string.Format(/* language=text */ "Failed to upload file '{0}' to chat room '{1}' as the upload failed during transfer. See the inner exception for details.", fileName, chatRoomUri), 
                    ex, 
                    ex.FailureReason == FileTransferWebOperationFailureReason.Protocol || ex.FailureReason == FileTransferWebOperationFailureReason.Communication 
                        ? FileTransferFailureReason.Communication 
                        : (ex.FailureReason == FileTransferWebOperationFailureReason.NotFound 
                            ? FileTransferFailureReason.NotFound 
                            : FileTransferFailureReason.Unknown)));
            }
            catch (FileTransferException ex)
            {
                // Passed on unchanged, so a reason already set deeper in the upload, such as
                // SizeLimitExceeded, is kept.
                CompleteWithException(ex);
            }
            catch (TaskCanceledException ex)
            {
                // Left unwrapped so that callers still see a cancellation.
                CompleteWithException(ex);
            }
            catch (TimeoutException ex)
            {
                CompleteWithException(new TimeoutException(string.Format(/* language=text */ "Failed to upload file '{0}' to chat room '{1}' as the upload timed out during transfer. See the inner exception for details.", fileName, chatRoomUri), ex));
            }
            catch (Exception ex)
            {
                // Critical exceptions are rethrown rather than turned into a failed result.
                if (ex.IsCriticalException())
                {
                    throw;
                }

                CompleteWithException(new FileTransferException(string.Format(/* language=text */ "Failed to upload file '{0}' to chat room '{1}' due to an unknown reason. See the inner exception for details.", fileName, chatRoomUri), ex, FileTransferFailureReason.Unknown));
            }
        }

        /// <summary>
        /// Sends a best-effort cancel of a server-side transfer. Being async void, it is not
        /// awaited, so callers continue with their rethrow or throw at once. Non-critical failures
        /// are only logged.
        /// </summary>
        private static async void SafeCancelFileUpload(IWrappedFileServiceClient fileServiceClient, string fileToken)
        {
            // Clients that cannot cancel a transfer explicitly are skipped without a call.
            if (!fileServiceClient.IsExplicitFileTransferCancellationSupported)
            {
                return;
            }

            try
            {
                await fileServiceClient.CancelTransferAsync(fileToken);
            }
            catch (Exception ex)
            {
                if (ex.IsCriticalException())
                {
                    throw;
                }
                
                Logger.Verbose(
                    /* language=text */ "Failed to cancel transfer of file. See the exception for details.", ex);
            }
        }

        /// <summary>
        /// Streams the content to the file store in chunks and builds the response. The content
        /// stream and the file service client are released in the finally block whether the upload
        /// succeeds or fails.
        /// </summary>
        private async Task<FileTransferResponse> UploadFileAsync(string fileServiceUrl,
                                                                 string fileToken,
                                                                 Uri chatRoomUri,
                                                                 string chatRoomGuid,
                                                                 IWrappedFileServiceClient fileServiceClient)
        {
            AssertionHelper.NotNull(fileToken, "fileToken");
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");
            AssertionHelper.NotNull(fileServiceClient, "fileServiceClient");

            // The start time is used only to log the total elapsed seconds.
            DateTime start = DateTime.Now;
            // Counts the bytes already sent. The final append starts from it, and it becomes the
            // reported file size.
            long offset = 0;
        
            try
            {
                string uniqueFileName = await fileServiceClient.RequestUniqueFilenameWithExtensionAsync(fileName);

                Logger.Verbose(
                    /* language=text */ "Retrieved unique file name for '{0}' as '{1}'.",
                    fileName, uniqueFileName);

                int maxFileSizeInKbInt = await fileServiceClient.GetMaxFileSizeInKbAsync();
                // The server limits come in KB and are turned into bytes, so 10240 KB becomes
                // 10,485,760 bytes.
                int maxUploadSizeBytes = maxFileSizeInKbInt * 1024;
                int maxRequestContentInKbInt = await fileServiceClient.GetMaxRequestContentInKbAsync();
                // The chunk size is the largest request content the server accepts.
                int chunkSizeBytes = maxRequestContentInKbInt * 1024;

                Logger.Verbose(
                    /* language=text */ "Beginning streaming for file upload of '{0}', using chunk size of {1} bytes.",
                    fileName, chunkSizeBytes);

                // The first append starts at 0 with an end of chunk size plus one, the same start
                // and start-plus-chunk-plus-one pattern used inside the loop. It returns how many
                // bytes were read from content.
                long bytesRead =
                    await
                    fileTransferClient.AppendChunkAsync(fileServiceUrl,
                                                        fileToken,
                                                        chatRoomGuid,
                                                        uniqueFileName,
                                                        content,
                                                        chunkSizeBytes,
                                                        0,
                                                        chunkSizeBytes + 1,
                                                        maxUploadSizeBytes,
                                                        cancellationTokenSource.Token);

                // Only a full chunk keeps the loop going, and a short or zero read ends it. With a
                // 4096-byte chunk and a 10000-byte file the reads are 4096, 4096 and 1808, and
                // offset goes 0, 4096, 8192, then 10000 after the loop.
                while (bytesRead == chunkSizeBytes)
                {
                    // bytesRead plus offset is the total read so far, including the chunk just
                    // read. With a max of 8192 and a chunk of 4096, a third full chunk gives
                    // 12288, which aborts with SizeLimitExceeded.
                    if (bytesRead + offset > maxUploadSizeBytes)
                    {
                        SafeCancelFileUpload(fileServiceClient, fileToken);
                        throw new FileTransferException(
                                                        /* language=text */ string.Format(
                                                                                          "Size of file '{0}' has exceeded the maximum upload size of {1} bytes.",
                                                                                          fileName, maxUploadSizeBytes),
                                                        FileTransferFailureReason.SizeLimitExceeded);
                    }

                    // Offset is advanced before the next append, so it names where the next chunk
                    // begins.
                    offset += bytesRead;
                    DateTime thisChunkStart = DateTime.Now;

                    Logger.Verbose(
                        /* language=text */ "Appending chunk of length {0} at position {1} to file '{2}'.",
                        bytesRead, offset, fileName);

                    bytesRead =
                        await
                        fileTransferClient.AppendChunkAsync(fileServiceUrl,
                                                            fileToken,
                                                            chatRoomGuid,
                                                            uniqueFileName,
                                                            content,
                                                            chunkSizeBytes,
                                                            offset,
                                                            offset + bytesRead + 1,
                                                            maxUploadSizeBytes,
                                                            cancellationTokenSource.Token);

                    // Truncated to whole seconds and used only in the log line.
                    int thisChunkTimeTaken = (int)(DateTime.Now - thisChunkStart).TotalSeconds;

                    Logger.Verbose(
                        /* language=text */ "Finished appending chunk of length {0} at position {1} to file '{2}' in {3} seconds.",
                        bytesRead, offset, fileName, thisChunkTimeTaken);
                }

                // Adds the last, short read, so offset equals the total bytes sent.
                offset += bytesRead;

                Logger.Verbose(
                    /* language=text */ "Appending final chunk to close file '{0}' on server.",
                    fileName);

                // A zero-length chunk whose start and end both equal the total size finishes the
                // file on the server, as the preceding log line states.
                await
                    fileTransferClient.AppendChunkAsync(fileServiceUrl,
                                                        fileToken,
                                                        chatRoomGuid,
                                                        uniqueFileName,
                                                        content,
                                                        0,
                                                        offset,
                                                        offset,
                                                        maxUploadSizeBytes,
                                                        cancellationTokenSource.Token);

                Logger.Verbose(
                    /* language=text */ "Ended streaming of file upload of file '{0}'.",
                    fileName);

                // Trimming slashes keeps the host segment of the link free of extra separators.
                string chatServerHost = chatRoomUri.Host.Trim('/');
                string fileUrl = string.Format(FileUrlTemplate, chatServerHost, chatRoomGuid,
                                                   uniqueFileName, fileName);

                TimeSpan timeSpan = DateTime.Now - start;

                Logger.Info(
                    /* language=text */ "Uploaded file '{0}' for chat room '{1}', in {2} seconds, formed link as '{3}'.",
                    fileName, chatRoomUri, (int)timeSpan.TotalSeconds, fileUrl);

                // Offset now holds the full size in bytes, and the same value goes into the size
                // metadata below.
                string fileSizeDescription = fileSizeDescriptionGenerator.GenerateFileSizeDescription(offset);

                IEnumerable<IFileMetadata> fileMetadata = 
                EnumerableUtilities.CreateEnumerable<IFileMetadata>(new FileNameMetadata(fileName),
                                                                new FileSizeMetadata(offset, fileSizeDescription));

                return new FileTransferResponse(new GroupConversationFileId(fileUrl), chatRoomUri.AbsoluteUri, fileMetadata, new AsyncCompletionHandle());
            }
            catch (ArgumentException)
            {
                SafeCancelFileUpload(fileServiceClient, fileToken);
                throw;
            }
            catch (InvalidOperationException)
            {
                SafeCancelFileUpload(fileServiceClient, fileToken);
                throw;
            }
            catch (WcfRequestException)
            {
                SafeCancelFileUpload(fileServiceClient, fileToken);
                throw;
            }
            catch (FileTransferWebOperationException)
            {
                SafeCancelFileUpload(fileServiceClient, fileToken);
                throw;
            }
            catch (NotSupportedException ex)
            {
                throw new ArgumentException(/* language=text */ "Cannot upload file '" + fileName + "' as the given stream does not support reading. See the inner exception for details.", ex);
            }
            catch (Exception)
            {
                SafeCancelFileUpload(fileServiceClient, fileToken);
                throw;
            }
            finally
            {
                content.Close();
                fileServiceClient.Dispose();
            }
        }
    }
}
