using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A conversion of <see cref="HyperlinkMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal sealed class HyperlinkMessagePartToDisplayTextConverter : AbstractMessagePartConverter<HyperlinkMessagePart, string>
    {
        /// <summary>
        /// Converts the specified message part and yields display text based on the web hyperlink text content of the
        /// message part.
        /// </summary>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The message part converter to hold the converted hyperlink part.</param>
        protected override void Convert(HyperlinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            // Only the link's text is shown in the snippet.
            messagePartAccumulator.Add(messagePart.Text);
        }
    }
}
