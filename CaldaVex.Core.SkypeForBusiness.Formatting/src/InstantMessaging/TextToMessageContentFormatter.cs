using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Net;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    /// <summary>
    ///     A <see cref="IMessageFormatter{TInMessage,TOutMessage}"/> that converts text-formatted Skype for Business messages
    ///     into implementations of <see cref="IMessageContent"/>.
    /// </summary>
    public sealed class TextToMessageContentFormatter : AbstractMessageParser, IMessageFormatter<string, MessageContent>
    {
        private readonly IMessageTrimmer messageTrimmer;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TextToMessageContentFormatter"/> class.
        /// </summary>
        /// <param name="messagePartParsers">
        ///     The collection of <see cref="IMessagePartParser"/> implementations which can be used to convert parts of
        ///     the message content into implementations of <see cref="IMessagePart"/>.
        /// </param>
        /// <param name="messageTrimmer">
        ///     The <see cref="IMessageTrimmer"/> that can be used to remove white space from the beginning and end
        ///     of a formatted message.
        /// </param>
        public TextToMessageContentFormatter(IEnumerable<IMessagePartParser> messagePartParsers, IMessageTrimmer messageTrimmer)
            : base(messagePartParsers)
        {
            AssertionHelper.NotNull(messageTrimmer, "messageTrimmer");

            this.messageTrimmer = messageTrimmer;
        }

        /// <summary>
        /// A message counts as an alert only when it starts with the exact, case-sensitive
        /// "[ALERT]" marker. That marker is removed before decoding and is never kept in the body.
        /// </summary>
        public MessageContent Format(string message)
        {
            AssertionHelper.NotNull(message, "message");

            bool isAlert = message.StartsWith("[ALERT]", StringComparison.Ordinal);
            if (isAlert)
            {
                message = message.Substring("[ALERT]".Length);
            }

            // Decoding runs after the marker check, so an encoded form of the marker is not
            // treated as an alert. Decoding turns an entity such as "&lt;a" back into "<a", which
            // lets the link parsers match markup that arrived encoded.
            string decodedMessageContents = WebUtility.HtmlDecode(message);

            // The whole decoded text starts out as one plain text part, and the registered part
            // parsers then split it into typed parts.
            IEnumerable<IMessagePart> messageParts = Parse(new PlainTextMessagePart(decodedMessageContents));

            return new MessageContent(this.messageTrimmer.Trim(messageParts), isAlert);
        }
    }
}
