/*
 * Converts an HtmlTextMessagePart into collaboration message parts by running its text through an
 * IMessagePartParser. The parser can yield several parts for one piece of text.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class HtmlTextMessagePartParserBasedMessagePartConverter : AbstractHtmlMessagePartConverter<HtmlTextMessagePart, IMessagePart>
    {
        readonly IMessagePartParser messagePartParser;

        /// <summary>
        /// The constructor is internal, so only code in the same assembly can build this converter.
        /// </summary>
        internal HtmlTextMessagePartParserBasedMessagePartConverter(IMessagePartParser messageParser)
        {
            AssertionHelper.NotNull(messageParser, nameof(messageParser));

            messagePartParser = messageParser;
        }

        protected override void DoConvert(HtmlTextMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            string message = messagePart.Text;

            // The text is wrapped in a PlainTextMessagePart because that is the parser's input
            // type. Each part it yields is added in the order produced, and an empty result adds
            // nothing.
            foreach (var accumulatedMessagePart in messagePartParser.Parse(new PlainTextMessagePart(message)))
            {
                messagePartAccumulator.Add(accumulatedMessagePart);
            }
        }
    }
}
