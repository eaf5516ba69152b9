/*
 * Converts an incoming wrapped plain-text part into collaboration message parts. It HTML-decodes
 * the part's display text and wraps the result in a PlainTextMessagePart. The injected parser then
 * splits that part, and each part it yields goes to the accumulator in order.
 */
using System;
using System.Net;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class WrappedPlainTextMessagePartToPlainTextMessagePartConverter
        : AbstractWrappedMessagePartConverter<WrappedPlainTextMessagePart, IMessagePart>
    {
        private readonly IMessagePartParser messageParser;

        internal WrappedPlainTextMessagePartToPlainTextMessagePartConverter(IMessagePartParser messageParser)
        {
            AssertionHelper.NotNull(messageParser, "messageParser");

            this.messageParser = messageParser;
        }

        protected override void Convert(
            WrappedPlainTextMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            string displayText = messagePart.DisplayText;
            // Decoding comes before parsing, so the parser sees real characters: "&lt;b&gt;"
            // reaches it as "<b>".
            displayText = WebUtility.HtmlDecode(displayText);
            // The parser can yield several parts, or none, for one input part, and each is added
            // in the order it is returned.
            foreach (IMessagePart destinationMessagePart in messageParser.Parse(new PlainTextMessagePart(displayText)))
            {
                messagePartAccumulator.Add(destinationMessagePart);
            }
        }
    }
}
