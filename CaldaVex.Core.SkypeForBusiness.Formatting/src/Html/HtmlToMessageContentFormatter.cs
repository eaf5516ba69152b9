/*
 * Builds IMessageContent from an HTML string in three steps. IHtmlMessageParser reads the string
 * into HTML parts and an alert flag. The injected part formatter turns those parts into
 * collaboration message parts, and IMessageTrimmer trims the result. A MessageContent then carries
 * the trimmed parts and the alert flag from the parse.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class HtmlToMessageContentFormatter : IMessageFormatter<string, IMessageContent>
    {
        readonly IMessageFormatter<IEnumerable<IHtmlMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter;
        readonly IMessageTrimmer messageTrimmer;
        readonly IHtmlMessageParser htmlMessageParser;

        public HtmlToMessageContentFormatter(IMessageFormatter<IEnumerable<IHtmlMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter, IMessageTrimmer messageTrimmer, IHtmlMessageParser htmlMessageParser)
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

            var formattedMessageParts = messagePartFormatter.Format(readResult.HtmlMessageParts);

            // The trimmer sees converted parts, not HTML ones; swapping the order would need a
            // trimmer that accepts IHtmlMessagePart values.
            return new MessageContent(messageTrimmer.Trim(formattedMessageParts), readResult.IsAlert);
        }
    }
}
