/*
 * Uploads a file stream to a channel, then posts a link to it as a message, completing once that
 * message is confirmed. Process checks the agent and channel, refuses user channels, attaches
 * three chat event handlers and starts the upload with a new request ID that also serves as the
 * batch ID. When a matching upload event arrives, a formatted link carrying the file name, file ID
 * and size is sent under the same request ID. This lets the message-sent handler recognise the
 * confirmation and complete. Upload or send failures complete with an exception chosen from the
 * error description, and OnComplete detaches the handlers.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.IO;
    using System.Linq;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.Compatibility.Model;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;

    /// <summary>
    /// Represents the result of the enqueueing of an asynchronous operation to upload a file.
    /// </summary>
    internal sealed class UploadFileAsyncResult : AbstractAgentAsyncResult<string>
    {
        #region Constants

        /// <summary>
        /// Placeholders are filled with the file name, the file ID from the upload event, and a
        /// byte size estimated from kilobytes.
        /// </summary>
        private const string FormattedFileLinkTemplate = "[name={0} token={1} size={2} cls=fileupload]";

        #endregion

        #region Fields

        private readonly Uri channelId;
        private readonly Stream fileContentStream;
        private readonly string fileName;
        private readonly IConnector connector;
        private readonly IChatEventRouter chatEventRouter;
        private readonly IChannelService channelService;

        /// <summary>
        /// Set in Process after the channel checks; both the upload request and the link message
        /// use this form.
        /// </summary>
        private string translatedChannelId;
        /// <summary>
        /// Serves as the upload batch ID and as the request ID of the link message, so every
        /// handler matches on this one value.
        /// </summary>
        private string requestId;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="UploadFileAsyncResult" /> class.
        /// </summary>
        public UploadFileAsyncResult(Uri channelId,
            string fileName,
            Stream file,
            IConnector connector,
            IChatEventRouter chatEventRouter,
            IChannelService channelService,
            IAgentStateProvider agentStateProvider,
            IChannelProvider channelProvider,
            TimeSpan processTimeout,
            AsyncCallback callback,
            object state)
            : base(agentStateProvider, channelProvider, processTimeout, callback, state)
        {
            this.channelId = channelId;
            this.fileContentStream = file;
            this.fileName = fileName;
            this.connector = connector;
            this.chatEventRouter = chatEventRouter;
            this.channelService = channelService;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override void Process()
        {
            Logger.Verbose("Processing operation to post file '{0}' to channel '{1}'.", fileName, this.channelId);

            var channelIdLogText = $"get channel by ID '{this.channelId}'";
            if (!this.CheckAgentIsActive(channelIdLogText))
            {
                return;
            }

            if (!this.CheckAgentHasChannel(this.channelId, channelIdLogText))
            {
                return;
            }

            if (!this.CheckAgentHasActiveChannel(this.channelId, channelIdLogText))
            {
                return;
            }

            this.translatedChannelId = this.channelService.TranslateApiChannelUri(this.channelId);

            // A translated ID starting with the connection's user prefix denotes a user channel.
            // The operation then completes with InvalidChannelException before any handler is
            // attached or upload started.
            if (this.translatedChannelId.StartsWith(this.channelService.ChatConnectionUserPrefix, StringComparison.Ordinal))
            {
                const string ExceptionMessage = "Files cannot be posted to user channels.";
                Logger.Verbose("Failed to post file '{0}' to channel '{1}' because the channel is a user.", fileName, this.channelId);
                this.Complete(true, new InvalidChannelException(ExceptionMessage));
                return;
            }

            this.requestId = Guid.NewGuid().ToString();

            // Attached before UploadFilesAsync so an early event is not missed; OnComplete
            // detaches them.
            this.chatEventRouter.ErrorEventReceived += this.OnErrorEventReceived;
            this.chatEventRouter.FileUploadedEventReceived += this.OnFileUploadedEventReceived;
            this.chatEventRouter.MessageSentEventReceived += this.OnMessageSentEventReceived;

            this.connector.UploadFilesAsync(new SingleFileUploadRequest(this.translatedChannelId, this.fileName, this.requestId, this.fileContentStream));
        }

        /// <inheritdoc />
        protected override void OnComplete()
        {
            if (this.chatEventRouter != null)
            {
                this.chatEventRouter.FileUploadedEventReceived -= this.OnFileUploadedEventReceived;
                this.chatEventRouter.MessageSentEventReceived -= this.OnMessageSentEventReceived;
                this.chatEventRouter.ErrorEventReceived -= this.OnErrorEventReceived;
            }
        }

        /// <summary>
        /// The size is the kilobyte figure times 1000. With name "a.txt", ID "x1" and 12 KB, the
        /// link is "[name=a.txt token=x1 size=12000 cls=fileupload]".
        /// </summary>
        private static string CreateFileLink(string fileName, string fileUrl, int fileSizeEstimateKb)
        {
            return string.Format(
                UploadFileAsyncResult.FormattedFileLinkTemplate,
                fileName,
                fileUrl,
                fileSizeEstimateKb * 1000) ??
                string.Empty;
        }

        private void OnErrorEventReceived(object sender, ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            var errorEvent = chatEventEventArgs.ChatEvent;

            if (string.Equals(errorEvent.Error, ErrorType.FileUploadFailed.ToString(), StringComparison.Ordinal))
            {
                // An upload failure counts for this operation if its message list holds the
                // request ID, its destination equals the translated channel ignoring case, or its
                // request ID matches. The destination test matches any upload failure on the same
                // channel.
                if ((errorEvent.Messages != null && errorEvent.Messages.Contains(this.requestId)) ||
                    errorEvent.Destination.Equals(this.translatedChannelId, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(errorEvent.RequestId, this.requestId, StringComparison.Ordinal))
                {
                    var exceptionMessage = "File upload failed with error: \'" + errorEvent.Description + "\'.";

                    Logger.Verbose(
                        "Failed to post file '{0}' to channel '{1}'; {2}.",
                        this.fileName,
                        this.channelId,
                        exceptionMessage);

                    // Only the description TooManyUploadRequests maps to
                    // RequestThrottledException; every other description maps to
                    // ChannelRequestFailedException.
                    this.Complete(false, string.Equals(errorEvent.Description, ErrorCode.TooManyUploadRequests.ToString(), StringComparison.Ordinal)
                        ? new RequestThrottledException(exceptionMessage)
                        : new ChannelRequestFailedException(exceptionMessage));

                    return;
                }
            }
            
            // Covers the second phase, where the upload succeeded but the link message failed to
            // send.
            if (string.Equals(errorEvent.Error, ErrorType.MessageSendingFailed.ToString(), StringComparison.Ordinal) &&
                string.Equals(errorEvent.RequestId, this.requestId, StringComparison.Ordinal))
            {
                var exceptionMessage = "Message sending failed with error: \'" + errorEvent.Description + "\'.";

                Logger.Verbose(
                    "Failed to send file upload message to channel '{0}'; {1}",
                    this.channelId,
                    exceptionMessage);

                // NoPermission becomes NoChannelPermissionException, too many sends becomes
                // RequestThrottledException, and any other description becomes
                // ChannelRequestFailedException.
                if (string.Equals(errorEvent.Description, ErrorCode.NoPermission.ToString(), StringComparison.Ordinal))
                {
                    this.Complete(false, new NoChannelPermissionException(exceptionMessage));
                }
                else if (string.Equals(errorEvent.Description, ErrorCode.TooManySendingRequests.ToString(), StringComparison.Ordinal))
                {
                    this.Complete(false, new RequestThrottledException(exceptionMessage));
                }
                else
                {
                    this.Complete(false, new ChannelRequestFailedException(exceptionMessage));
                }
            }
        }

        private void OnFileUploadedEventReceived(object sender, ChatEventEventArgs<FileUploadedEvent> chatEventEventArgs)
        {
            var uploadEvent = chatEventEventArgs.ChatEvent;

            // Both the chat ID, ignoring case, and the batch ID must match, so uploads from other
            // operations are ignored.
            if (!uploadEvent.ChatId.Equals(this.translatedChannelId, StringComparison.OrdinalIgnoreCase) ||
                !string.Equals(uploadEvent.BatchId, this.requestId, StringComparison.Ordinal))
            {
                return;
            }

            Logger.Verbose(
                "Successfully uploaded file stream for file '{0}' to channel '{1}' and retrieved size '{2}' KB. Now processing operation to sending message to channel.",
                this.fileName,
                this.channelId,
                uploadEvent.FileSizeKB);

            // Reuses requestId, so the resulting MessageSentEvent or sending error is matched by
            // this operation's handlers.
            this.connector.SendMessage(
                this.translatedChannelId,
                CreateFileLink(uploadEvent.FileName, uploadEvent.FileId, uploadEvent.FileSizeKB),
                MessageType.Message,
                this.requestId);
        }

        private void OnMessageSentEventReceived(object sender, ChatEventEventArgs<MessageSentEvent> chatEventEventArgs)
        {
            var eventArgs = chatEventEventArgs.ChatEvent;

            if (!string.Equals(this.requestId, eventArgs.RequestId, StringComparison.Ordinal))
            {
                return;
            }

            Logger.Verbose("Successfully sent message for upload of file '{0}' to channel '{1}'.", this.fileName, this.channelId);
            // Complete is called with no result argument; the operation is done once the link
            // message is confirmed.
            this.Complete(false);
        }

        #endregion
    }
}
