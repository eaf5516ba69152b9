using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A conversion of <see cref="EmojiMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal sealed class EmojiMessagePartToDisplayTextConverter : AbstractMessagePartConverter<EmojiMessagePart, string>
    {
        /// <summary>
        /// Converts the specified message part and yields display text based on the text of the Emoji.
        /// </summary>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The message part converter to hold the converted emoji part.</param>
        protected override void Convert(EmojiMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            // The emoji shows as the text it was typed as, so a snippet holds that text and no
            // image.
            messagePartAccumulator.Add(messagePart.OriginalText);
        }
    }
}
