/*
 * Turns an HTML message string into collaboration IMessageContent. The string goes to
 * IHtmlMessageParser, whose HtmlReadResult supplies the HTML parts and the alert flag. The part
 * formatter then converts those parts, IMessageTrimmer trims the converted result, and a
 * MessageContent wraps the trimmed parts with the flag. Its steps match
 * HtmlToMessageContentFormatter exactly.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class HtmlMessageToCollaborationFormatter : IMessageFormatter<string, IMessageContent>
    {
        /// <summary>
        /// Maps the parsed HTML parts to collaboration message parts.
        /// </summary>
        readonly IMessageFormatter<IEnumerable<IHtmlMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter;
        readonly IMessageTrimmer messageTrimmer;
        /// <summary>
        /// Produces the HtmlReadResult that both the parts and the alert flag are read from.
        /// </summary>
        readonly IHtmlMessageParser htmlMessageParser;

        public HtmlMessageToCollaborationFormatter(IMessageFormatter<IEnumerable<IHtmlMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter, IMessageTrimmer messageTrimmer, IHtmlMessageParser htmlMessageParser)
        {
            AssertionHelper.NotNull(messagePartFormatter, nameof(messagePartFormatter));
            AssertionHelper.NotNull(messageTrimmer, nameof(messageTrimmer));
            AssertionHelper.NotNull(htmlMessageParser, nameof(htmlMessageParser));

            this.messagePartFormatter = messagePartFormatter;
            this.messageTrimmer = messageTrimmer;
            this.htmlMessageParser = htmlMessageParser;
        }

        public IMessageContent Format(string message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            var readResult = htmlMessageParser.ParseMessage(message);

            // Conversion runs before trimming, so the trimmer works on collaboration parts rather
            // than raw HTML ones.
            var formattedMessageParts = messagePartFormatter.Format(readResult.HtmlMessageParts);

            // The alert flag comes straight from the parse result; trimming does not affect it.
            return new MessageContent(
                messageTrimmer.Trim(formattedMessageParts),
                readResult.IsAlert);
        }
    }
}
