using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.SkypeForBusiness.Formatting.Rtf;
using System.Collections.Generic;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    /// <summary>
    ///     A <see cref="IMessageFormatter{TInMessage,TOutMessage}"/> that converts a RTF formatted message into
    ///     a implementation of <see cref="IMessageContent"/>.
    /// </summary>
    public sealed class RtfToMessageContentFormatter : IMessageFormatter<string, IMessageContent>
    {
        private readonly IMessageFormatter<IEnumerable<IRtfMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter;

        private readonly IMessageTrimmer messageTrimmer;

        private readonly IRtfMessageParser rtfMessageParser;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RtfToMessageContentFormatter"/> class.
        /// </summary>
        /// <param name="messagePartFormatter">
        ///     The <see cref="IMessageFormatter{TInMessage,TOutMessage}"/> that can be used to format
        ///     <see cref="IRtfMessagePart"/> instances into <see cref="IMessagePart"/> instances.
        /// </param>
        /// <param name="messageTrimmer">
        ///     The <see cref="IMessageTrimmer"/> that can be used to remove white space from the beginning and end
        ///     of a formatted message.
        /// </param>
        /// <param name="rtfMessageParser">
        ///     The <see cref="IRtfMessageParser"/> that can be used to convert RTF formatted message content into
        ///     <see cref="IRtfMessagePart"/> instances.
        /// </param>
        public RtfToMessageContentFormatter(IMessageFormatter<IEnumerable<IRtfMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter, IMessageTrimmer messageTrimmer, IRtfMessageParser rtfMessageParser)
        {
            // All three collaborators are required. A null one fails here at construction rather
            // than on the first call to Format.
            AssertionHelper.NotNull(messagePartFormatter, "messagePartFormatter");
            AssertionHelper.NotNull(messageTrimmer, "messageTrimmer");
            AssertionHelper.NotNull(rtfMessageParser, "rtfMessageParser");

            this.messagePartFormatter = messagePartFormatter;
            this.messageTrimmer = messageTrimmer;
            this.rtfMessageParser = rtfMessageParser;
        }

        /// <summary>
        /// Parses the RTF, maps the parsed parts to message parts, then trims leading and trailing
        /// white space. The alert flag comes from the parsed RTF message rather than from the
        /// content, so trimming never changes it.
        /// </summary>
        public IMessageContent Format(string message)
        {
            AssertionHelper.NotNull(message, "message");

            RtfMessage rtfMessage = rtfMessageParser.ParseMessage(message);

            IEnumerable<IRtfMessagePart> rtfMessageParts = rtfMessage.MessageParts;

            // Part conversion runs before trimming so that the trimmer sees the final message
            // parts, including any white space that the conversion produces at either end.
            IEnumerable<IMessagePart> messageParts = messagePartFormatter.Format(rtfMessageParts);

            return new MessageContent(this.messageTrimmer.Trim(messageParts), rtfMessage.IsAlert);
        }
    }
}
