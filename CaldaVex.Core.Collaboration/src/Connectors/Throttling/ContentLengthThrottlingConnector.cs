using System;
using System.IO;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.StreamHandling;

namespace CaldaVex.Core.Collaboration.Connectors.Throttling
{
    /// <summary>
    /// A <see cref="IConnector"/> that throttles content operations if they exceed defined length restrictions.
    /// </summary>
    public sealed class ContentLengthThrottlingConnector : AbstractDecoratorConnector
    {
        /// <summary>
        /// The default name of instances of <see cref="ContentLengthThrottlingConnector"/>.
        /// </summary>
        private const string DefaultName = "Content Throttling Connector";

        /// <summary>
        /// Creates an instance of this type with the given underlying <see cref="IConnector"/> to which requests are delegated.
        /// </summary>
        /// <param name="connector">The underlying connector to which requests are delegated.</param>
        /// <exception cref="ArgumentNullException">Occurs when the given shimmable connector is <c>null</c>.</exception>
        public ContentLengthThrottlingConnector([NotNull] IShimmableConnector connector)
            : base(connector, DefaultName)
        {
        }

        /// <summary>
        /// Gets or sets the optional maximum message content length when sending messages. When configured, messages that exceed this length will be
        /// throttled. By default, this value is <c>null</c> indicating that no maximum message length should be defined and messages should always be
        /// allowed to be sent, deferring to the underlying connector to determine whether the message can be sent.
        /// </summary>
        /// <remarks>
        /// This is content length as formatted by the underlying connector (prior to sending the message) - not necessarily the unformatted length.
        /// </remarks>
        [CanBeNull]
        public int? MaximumMessageLength { get; set; }

        /// <summary>
        /// Gets or sets the optional maximum story content length when sending stories. When configured, stories that exceed this length will be
        /// throttled. By default, this value is <c>null</c> indicating that no maximum story length should be defined and stories should always be
        /// allowed to be sent, deferring to the underlying connector to determine whether the story can be sent.
        /// </summary>
        /// <remarks>
        /// This is content length as formatted by the underlying connector (prior to sending the story) - not necessarily the unformatted length.
        /// </remarks>
        [CanBeNull]
        public int? MaximumStoryLength { get; set; }

        /// <summary>
        /// Gets or sets the optional maximum file size that can be uploaded. When configured, files that exceed this length will be
        /// throttled. By default, this value is <c>null</c> indicating that no maximum file size length should be defined and files should always be
        /// allowed to be uploaded, deferring to the underlying connector to determine whether the file content can be uploaded based on size information.
        /// </summary>
        /// <remarks>
        /// This is content length as formatted by the underlying connector (prior to uploading the file) - not necessarily the unformatted length.
        /// </remarks>
        [CanBeNull]
        public int? MaximumFileSizeLengthKB { get; set; }

        /// <summary>
        /// Gets the maximum message length for messages and stories sent by this instance to chats of the given chat type.
        /// </summary>
        /// <param name="chatType">The <see cref="CaldaVex.Core.Collaboration.Model.ChatType"/> for which to obtain the maximum message length.</param>
        /// <returns>The maximum message length.</returns>
        /// <exception cref="System.ArgumentNullException">Raised when the given chat type is blank or <c>null</c>.</exception>
        /// <exception cref="ChatNotFoundException">
        /// Occurs when the given chat type cannot be resolved to a chat, so won't particpate in any one-to-one interactions.
        /// </exception>
        public override MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType)
        {
            // A null limit becomes int.MaxValue, so the Math.Min calls below return the underlying
            // connector's own limits unchanged.
            var maximumLengthThrottle = MaximumMessageLength ?? int.MaxValue;

            var descriptor = Connector.GetMaxMessageLength(chatType);
            // One configured limit caps both the formatted and the unformatted length. For
            // example, a limit of 500 against underlying limits of 4000 formatted and 3000
            // unformatted gives 500 and 500. A limit of 5000 leaves 4000 and 3000.
            return new MaxMessageLengthDescriptor(Math.Min(maximumLengthThrottle, descriptor.MaxFormattedLength),
                Math.Min(maximumLengthThrottle, descriptor.MaxUnformattedLength));
        }

        /// <summary>
        /// Gets the maximum story length for messages and stories sent by this instance to chats of the given chat type.
        /// </summary>
        /// <param name="chatType">The <see cref="CaldaVex.Core.Collaboration.Model.ChatType"/> for which to obtain the maximum message length.</param>
        /// <returns>The maximum message length.</returns>
        /// <exception cref="System.ArgumentNullException">Raised when the given chat type is blank or <c>null</c>.</exception>
        /// <exception cref="ChatNotFoundException">
        /// Occurs when the given chat type cannot be resolved to a chat, so won't particpate in any one-to-one interactions.
        /// </exception>
        public override MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType)
        {
            // Stories follow the same rule as messages, but are capped by MaximumStoryLength
            // instead.
            var maximumLengthThrottle = MaximumStoryLength ?? int.MaxValue;

            var descriptor = Connector.GetMaxStoryLength(chatType);
            return new MaxMessageLengthDescriptor(Math.Min(maximumLengthThrottle, descriptor.MaxFormattedLength),
                Math.Min(maximumLengthThrottle, descriptor.MaxUnformattedLength));
        }

        /// <summary>
        /// Sends the given <see cref="IMessageContent"/> as a message to a one-to-one-chat <see cref="IChat"/> identified by the given ID.
        /// The chat must exist otherwise this operation will fail.
        /// </summary>
        /// <param name="chatId">The ID of the chat to which to send the message.</param>
        /// <param name="message">The content of the message to send.</param>
        /// <returns>The promise of a message.</returns>
        /// <remarks>
        /// For <see cref="IStoryContent"/>, this operation returns a promise holding a message with only the ID meaningfully present at minimum.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// Occurs when the given chat ID or message is <c>null</c> or the ID is all whitespace.
        /// </exception>
        /// <exception cref="ChatNotFoundException">
        /// Occurs when the given chat type cannot be resolved to a chat, so won't particpate in any one-to-one interactions.
        /// </exception>
        /// <exception cref="OperationThrottledException">
        /// Occurs when the formatted length of the given message content exceeds the configured maximum length.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        /// Occurs when this instance has been disposed.
        /// </exception>
        public override Task<IMessage> SendMessageAsync(string chatId, IMessageContent message)
        {
            // This method is not async, so argument, disposal and throttle exceptions are thrown
            // straight to the caller rather than being stored in the returned task.
            AssertionHelper.NotNull(chatId, "chatId");
            AssertionHelper.NotNull(message, "message");
            AssertNotDisposed("send message");

            // Content that is neither MessageContent nor StoryContent keeps a null limit and
            // passes through unchecked.
            int? lengthThrottle = null;
            if (message is MessageContent)
            {
                lengthThrottle = MaximumMessageLength;
            }
            else if (message is StoryContent)
            {
                lengthThrottle = MaximumStoryLength;
            }

            // With no limit, the chat type is never resolved and the length is never measured, so
            // the underlying connector alone decides.
            if (!lengthThrottle.HasValue)
            {
                Logger.Verbose("Allowing sending of message '{0}' to chat '{1}' as no maximum length throttle has been configured.", message, chatId);
                return base.SendMessageAsync(chatId, message);
            }

            Logger.Verbose("Determining length of message '{0}' to be sent in chat '{1}' as a throttle of maximum length '{2}' has been applied.",
                message, chatId, lengthThrottle);

            // Length is measured as the underlying connector formats it for this chat's type, so
            // the chat must resolve. An unknown chat fails here, before anything is sent.
            var chatType = Connector.GetChatType(chatId);
            var messageLength = Connector.GetMessageLength(chatType, message);

            // A length exactly equal to the limit is still allowed. Only a strictly longer message
            // is throttled.
            if (messageLength <= lengthThrottle)
            {
                Logger.Verbose(
                    "Allowing sending of message '{0}' to chat '{1}' of resolved type '{2}' as its formatted length '{3}' does not exceed the maximum '{4}'.",
                    message, chatId, chatType, messageLength, lengthThrottle);
                return base.SendMessageAsync(chatId, message);
            }

            // The reason ContentTooLong lets callers tell this rejection apart from other
            // throttling.
            throw new OperationThrottledException(
                string.Format(
                    "Failed to send message as its length '{0}' exceeded the allowed limit of '{1}' for chats of type '{2}'.",
                    messageLength,
                    lengthThrottle,
                    chatType),
                ThrottleReason.ContentTooLong);
        }


        /// <summary>
        /// Uploads the given <paramref name="content"/> as a file identified by the given <paramref name="fileName"/> to the chat with ID equal to
        /// the given <paramref name="chatId"/> for transferring the underlying file to recipients.
        /// </summary>
        /// <param name="fileName">The name of the file including extension. This is required.</param>
        /// <param name="chatId">
        /// The unique ID of the chat to which the file is to be uploaded. Only one-to-one chats are supported. This is required.
        /// </param>
        /// <param name="content">
        /// The file content bytes as a <see cref="Stream"/> to be uploaded for transferring the underlying file to recipients. This is required.
        /// </param>
        /// <returns>The promise of a transfer response which represents the acknowledgement from the server side.</returns>
        /// <exception cref="ArgumentNullException">
        /// Raised when any of the arguments are <c>null</c> or when the file name or chat ID is only has whitespace characters.
        /// </exception>
        /// <exception cref="OperationThrottledException">
        /// Occurs when the file content being uploaded exceeds a given maximum size.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        /// Occurs when this instance has been disposed.
        /// </exception>
        public override async Task<FileTransferResponse> UploadFileAsync(
            string fileName,
            string chatId,
            Stream content)
        {
            // A stream that is already a BoundedLengthStream is passed on as it is and keeps its
            // own limit. The configured maximum is applied only by wrapping other streams.
            var boundedLengthStream = content as BoundedLengthStream;

            if (boundedLengthStream == null)
            {
                // This file size limit is configured as kilobytes of 1000 bytes each, rather than the binary
                // representation of 1024 bytes.
                var maximumFileSizeLengthBytes = MaximumFileSizeLengthKB * 1000;

                // A null KB limit gives a null byte limit through lifted multiplication, so the
                // stream is left unwrapped. For example, 250 KB gives a limit of 250,000 bytes.
                if (maximumFileSizeLengthBytes != null)
                {
                    boundedLengthStream = new BoundedLengthStream(content, maximumFileSizeLengthBytes.Value);
                }
            }

            try
            {
                // The wrapper is uploaded when one was made, otherwise the original stream.
                return await base.UploadFileAsync(fileName, chatId, boundedLengthStream ?? content);
            }
            catch (FileTransferException fileTransferException)
            {
                // A bounded length stream rethrows with an inner exception for its own specific exception type.
                if (IsThrottledException(fileTransferException))
                {
                    // Only failures traced back to the size limit become throttling errors. The
                    // transfer exception is kept as the inner exception.
                    throw new OperationThrottledException(
                        string.Format(
                            "File '{0}' in chat with ID '{1}' exceeded maximum size limit '{2}'. See the inner exception for details.",
                            fileName,
                            chatId,
                            MaximumFileSizeLengthKB),
                        fileTransferException,
                        ThrottleReason.ContentTooLong);
                }

                // Any other transfer failure is rethrown unchanged, keeping its stack trace.
                throw;
            }
        }


        /// <summary>
        /// Walks the whole chain of inner exceptions, not just the direct one, because the size
        /// error may be wrapped more than once. The outer exception itself is never tested.
        /// </summary>
        private static bool IsThrottledException([NotNull] FileTransferException fileTransferException)
        {
            AssertionHelper.NotNull(fileTransferException, "fileTransferException");

            for (var innerException = fileTransferException.InnerException;
                 innerException != null;
                 innerException = innerException.InnerException)
            {
                var sizeExceededException = innerException as StreamHandlingSizeExceededException;
                if (sizeExceededException != null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
