namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using System;
    using System.Linq;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    /// <summary>
    ///     Represents a mechanism to transform received message content into instances that represent an alert to the
    ///     remote user.
    /// </summary>
    internal sealed class MessageContentAlertTransformer : IMesageContentAlertTransformer
    {
        /// <summary>
        /// Header names are matched exactly and case-sensitively against signalling headers.
        /// </summary>
        private const string PriorityHeader = "PRIORITY";
        private const string RtfContentType = "text/rtf";

        /// <inheritdoc/>
        public MessageContent TransformMessageContent(
            WrappedInstantMessageReceivedEventArgs wrappedInstantMessageReceivedEventArgs, 
            MessageContent messageContent)
        {
            AssertionHelper.NotNull(wrappedInstantMessageReceivedEventArgs, "wrappedInstantMessageReceivedEventArgs");
            AssertionHelper.NotNull(messageContent, "messageContent");

            // RTF messages are returned unchanged even when they carry the priority header.
            if (wrappedInstantMessageReceivedEventArgs.ContentType.MediaType.Equals(RtfContentType, StringComparison.Ordinal))
            {
                // Cannot hide RTF messages to set them as alerts at the moment.
                return messageContent;
            }

            var messageSignallingHeaders = wrappedInstantMessageReceivedEventArgs.MessageData.GetMessageSignalingHeaders();
            // Only the body is kept in the new content, now marked as an alert; any other content
            // settings are not carried over.
            if (messageSignallingHeaders.Any(sh => sh.Equals(PriorityHeader, StringComparison.Ordinal)))
            {
                return new MessageContent(messageContent.Body, true);
            }

            return messageContent;
        }
    }
}
