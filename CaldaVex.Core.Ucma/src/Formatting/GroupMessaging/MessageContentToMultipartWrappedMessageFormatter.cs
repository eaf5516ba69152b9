/*
 * Builds one outbound chat message that carries both the wrapped multipart form and an RTF form of
 * the same message. Both inner formatters receive the same MessageData. The RTF string is then
 * appended to the wrapped message, and that same wrapped instance is returned.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class MessageContentToMultipartWrappedMessageFormatter : IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage>
    {
        private readonly IMessageFormatter<MessageData, string> collaborationToRtfMessageFormatter;
        private readonly IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage> collaborationToWrappedMessageFormatter;

        public MessageContentToMultipartWrappedMessageFormatter(
            IMessageFormatter<MessageData, string> collaborationToRtfMessageFormatter,
            IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage> collaborationToWrappedMessageFormatter)
        {
            AssertionHelper.NotNull(collaborationToRtfMessageFormatter, "collaborationToRtfMessageFormatter");
            AssertionHelper.NotNull(collaborationToWrappedMessageFormatter, "collaborationToWrappedMessageFormatter");

            this.collaborationToRtfMessageFormatter = collaborationToRtfMessageFormatter;
            this.collaborationToWrappedMessageFormatter = collaborationToWrappedMessageFormatter;
        }

        public IWrappedFormattedOutboundChatMessage Format(MessageData message)
        {
            AssertionHelper.NotNull(message, "message");

            // The wrapped message is built first because it is the object that receives the RTF;
            // the RTF formatter only returns a string.
            IWrappedFormattedOutboundChatMessage wrappedMessage = collaborationToWrappedMessageFormatter.Format(message);
            string rtfContent = collaborationToRtfMessageFormatter.Format(message);

            // This changes the message the wrapped formatter returned, not a copy.
            wrappedMessage.AppendRtfContent(rtfContent);

            return wrappedMessage;
        }
    }
}
