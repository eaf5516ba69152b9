using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Converts <see cref="RtfHyperlinkMessagePart"/> instances to <see cref="HyperlinkMessagePart"/>,
    /// <see cref="GroupLinkMessagePart"/> or <see cref="UserLinkMessagePart"/> instances, depending on
    /// the hyperlink.
    /// </summary>
    public sealed class RtfHyperlinkMessagePartToLinkMessagePartConverter :
        AbstractRtfMessagePartConverter<RtfHyperlinkMessagePart, IMessagePart>
    {
        /// <summary>
        /// The hyperlink normalizer.
        /// </summary>
        private readonly IHyperlinkNormalizer hyperlinkNormalizer;

        /// <summary>
        /// The chat ID helper.
        /// </summary>
        private readonly IChatIdHelper chatIdHelper;

        /// <summary>
        /// Initializes a new <see cref="RtfHyperlinkMessagePartToLinkMessagePartConverter"/>
        /// instance.
        /// </summary>
        /// <param name="hyperlinkNormalizer">
        /// The hyperlink normalizer to use.
        /// </param>
        /// <param name="chatIdHelper">
        /// The chat ID helper to use.
        /// </param>
        public RtfHyperlinkMessagePartToLinkMessagePartConverter(IHyperlinkNormalizer hyperlinkNormalizer,
            IChatIdHelper chatIdHelper)
        {
            // Validate parameters
            AssertionHelper.NotNull(hyperlinkNormalizer, "hyperlinkNormalizer");
            AssertionHelper.NotNull(chatIdHelper, "chatIdHelper");

            this.hyperlinkNormalizer = hyperlinkNormalizer;
            this.chatIdHelper = chatIdHelper;
        }

        /// <summary>
        /// Converts the specified <see cref="RtfHyperlinkMessagePart"/> to a
        /// <see cref="HyperlinkMessagePart"/>, <see cref="UserLinkMessagePart"/>
        /// or <see cref="GroupLinkMessagePart"/>.
        /// </summary>
        /// <param name="messagePart">
        /// The <see cref="RtfHyperlinkMessagePart"/> instance to convert.
        /// </param>
        /// <param name="messagePartAccumulator">
        /// The message part accumulator in which to accumulate the results.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If any parameter is a null reference.
        /// </exception>
        protected override void DoConvert(RtfHyperlinkMessagePart messagePart,
            IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            // Validate parameters
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // The group check runs first, so a URL that matches both the group and user patterns
            // becomes a group link.
            if (chatIdHelper.IsUrlForGroupLinkMessagePart(messagePart.Url))
            {
                // This hyperlink represents a group link

                string groupChatId = chatIdHelper.NormalizeAndValidate(messagePart.Url, ChatType.Group);

                // Accumulate the new message part
                messagePartAccumulator.Add(new GroupLinkMessagePart(messagePart.Text, groupChatId));

                return;
            }

            if (chatIdHelper.IsUrlForUserLinkMessagePart(messagePart.Url))
            {
                // This hyperlink represents a user link

                string userChatId = chatIdHelper.NormalizeAndValidate(messagePart.Url, ChatType.Private);

                // Accumulate the new message part
                messagePartAccumulator.Add(new UserLinkMessagePart(messagePart.Text, userChatId));

                return;
            }

            // Normalize the hyperlink
            string url = hyperlinkNormalizer.Normalize(messagePart.Url);

            // Accummulate the new message part
            messagePartAccumulator.Add(new HyperlinkMessagePart(messagePart.Text, url));
        }
    }
}
