/*
 * Turns an incoming raw message string into structured message content. An optional [ALERT] prefix
 * is detected and stripped first. The rest is wrapped in one plain-text part and run through the
 * injected part parsers. The resulting parts are trimmed and packaged with the alert flag.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class InboundTextMessageFormatter : AbstractMessageParser, IMessageFormatter<string, MessageContent>
    {
        private readonly IMessageTrimmer messageTrimmer;

        public InboundTextMessageFormatter(IEnumerable<IMessagePartParser> messagePartParsers, IMessageTrimmer messageTrimmer)
            : base(messagePartParsers)
        {
            AssertionHelper.NotNull(messageTrimmer, "messageTrimmer");

            this.messageTrimmer = messageTrimmer;
        }

        public MessageContent Format(string message)
        {
            AssertionHelper.NotNull(message, "message");

            // An ordinal, case-sensitive check at the very start only; "[alert]", or the marker
            // after leading whitespace, stays in the text.
            bool isAlert = message.StartsWith("[ALERT]", StringComparison.Ordinal);
            if (isAlert)
            {
                message = message.Substring("[ALERT]".Length);
            }

            // Parsing must come after the prefix is removed, or the parsers would see the marker
            // as message text.
            IEnumerable<IMessagePart> parts = Parse(new PlainTextMessagePart(message));
            // Trimming works on the parsed parts rather than on the raw string.
            IEnumerable<IMessagePart> trimmedParts = messageTrimmer.Trim(parts);

            return new MessageContent(trimmedParts, isAlert);
        }
    }
}
