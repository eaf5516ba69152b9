/*
 * Builds the outbound instant message for a private conversation from one message content,
 * choosing the payload by the remote client's user agent. Four formatters are supplied once at
 * construction, and each turns the same content into a string: plain text, RTF, HTML or toast
 * text. When the call's user agent contains the group chat marker, only a UTF-8 plain-text message
 * is built. Otherwise all three bodies are UTF-8 encoded and passed to a multipart message. Toast
 * text is produced separately and is not part of either message.
 */
using System;
using System.Net.Mime;
using System.Text;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal sealed class MultipartOutboundMessageGenerationStrategy : IOutboundMessageGenerationStrategy
    {
        /// <summary>
        /// The string which is part of the User Agent when the remote client is
        /// the group chat client.
        /// </summary>
        private const string GroupChatClientUserAgentString = "GCC";

        private readonly IMessageFormatter<IMessageContent, string> outboundTextMessageFormatter;

        private readonly IMessageFormatter<IMessageContent, string> outboundRtfMessageFormatter;
        private readonly IMessageFormatter<IMessageContent, string> outboundHtmlMessageFormatter;
        private readonly IMessageFormatter<IMessageContent, string> outboundToastMessageFormatter;

        public MultipartOutboundMessageGenerationStrategy(
            IMessageFormatter<IMessageContent, string> outboundTextMessageFormatter,
            IMessageFormatter<IMessageContent, string> outboundRtfMessageFormatter,
            IMessageFormatter<IMessageContent, string> outboundHtmlMessageFormatter,
            IMessageFormatter<IMessageContent, string> outboundToastMessageFormatter)
        {
            // Each formatter is asserted non-null up front, so the message-building methods use
            // the fields without further checks.
            AssertionHelper.NotNull(outboundTextMessageFormatter, "outboundTextMessageFormatter");
            AssertionHelper.NotNull(outboundRtfMessageFormatter, "outboundRtfMessageFormatter");
            AssertionHelper.NotNull(outboundHtmlMessageFormatter, "outboundHtmlMessageFormatter");
            AssertionHelper.NotNull(outboundToastMessageFormatter, "outboundToastMessageFormatter");

            this.outboundTextMessageFormatter = outboundTextMessageFormatter;
            this.outboundRtfMessageFormatter = outboundRtfMessageFormatter;
            this.outboundHtmlMessageFormatter = outboundHtmlMessageFormatter;
            this.outboundToastMessageFormatter = outboundToastMessageFormatter;
        }

        public IWrappedOutboundInstantMessage GetOutboundPrivateInstantMessage(IWrappedInstantMessagingCall wrappedInstantMessagingCall, IMessageContent messageContent)
        {
            // Plain text is formatted before the branch because both the plain-only message and
            // the multipart message carry it.
            string plainTextMessageContent = outboundTextMessageFormatter.Format(messageContent);

            // String.Contains here is an ordinal, case-sensitive substring test, so the marker
            // anywhere in the user agent selects the plain-text path.
            if (wrappedInstantMessagingCall.UserAgent.Contains(GroupChatClientUserAgentString))
            {
                // The group chat client does not understand rich payloads,
                // so only plain text is sent.
                return new WrappedOutboundInstantMessage(
                    new ContentType("text/plain"),
                    Encoding.UTF8.GetBytes(plainTextMessageContent));
            }
            else
            {
                // RTF and HTML are formatted only on this branch, so calls on the plain-text path
                // never run those formatters.
                string outboundRichTextRtfMessage = outboundRtfMessageFormatter.Format(messageContent);
                string outboundRichTextHtmlMessage = outboundHtmlMessageFormatter.Format(messageContent);

                // The bodies are passed as plain text, then RTF, then HTML, all UTF-8 encoded like
                // the single-part path.
                return new WrappedMultipartOutboundInstantMessage(
                    Encoding.UTF8.GetBytes(plainTextMessageContent),
                    Encoding.UTF8.GetBytes(outboundRichTextRtfMessage),
                    Encoding.UTF8.GetBytes(outboundRichTextHtmlMessage));
            }
        }

        /// <summary>
        /// Toast text depends only on the content and not on any call, so it needs no user-agent
        /// check.
        /// </summary>
        public string GetToastMessage(IMessageContent messageContent)
        {
            return outboundToastMessageFormatter.Format(messageContent);
        }
    }
}
