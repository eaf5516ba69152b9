/*
 * Chooses, for each inbound chat message, between two formatters that both produce MessageData. A
 * message that carries RTF content goes to the RTF formatter, and any other message goes to the
 * formatter that works from the wrapped message parts. The choice is made afresh on each call from
 * the message alone.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.GroupMessaging;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class RtfPreferringInboundMessageFormatter :
        IRtfPreferringInboundMessageFormatter,
        IMessageFormatter<Wrappers.Collaboration.PersistentChat.WrappedChatMessage, MessageData>
    {
        private readonly IMessageFormatter<Wrappers.Collaboration.PersistentChat.WrappedChatMessage, MessageData>
            wrappedMessageToCollaborationFormatter;

        private readonly IMessageFormatter<Wrappers.Collaboration.PersistentChat.WrappedChatMessage, MessageData>
            rtfMessageToCollaborationFormatter;

        public RtfPreferringInboundMessageFormatter(
            IMessageFormatter<Wrappers.Collaboration.PersistentChat.WrappedChatMessage, MessageData>
                wrappedMessageToCollaborationFormatter,
            IMessageFormatter<Wrappers.Collaboration.PersistentChat.WrappedChatMessage, MessageData>
                rtfMessageToCollaborationFormatter)
        {
            this.wrappedMessageToCollaborationFormatter = wrappedMessageToCollaborationFormatter;
            this.rtfMessageToCollaborationFormatter = rtfMessageToCollaborationFormatter;
        }

        public MessageData Format(Wrappers.Collaboration.PersistentChat.WrappedChatMessage message)
        {
            AssertionHelper.NotNull(message, "message");
            // Only a null MessageRtfContent selects the wrapped-parts path. An empty RTF string
            // still goes to the RTF formatter.
            if (message.MessageRtfContent == null)
            {
                return wrappedMessageToCollaborationFormatter.Format(message);
            }

            return rtfMessageToCollaborationFormatter.Format(message);
        }
    }
}
