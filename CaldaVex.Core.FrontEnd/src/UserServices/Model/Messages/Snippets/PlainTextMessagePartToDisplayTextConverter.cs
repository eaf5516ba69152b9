using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A conversion of <see cref="PlainTextMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal sealed class PlainTextMessagePartToDisplayTextConverter : AbstractMessagePartConverter<PlainTextMessagePart, string>
    {
        /// <summary>
        /// Converts the specified message part and yields display text based on the plain text content of the
        /// message part.
        /// </summary>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The message part converter to hold the converted plain text part.</param>
        protected override void Convert(PlainTextMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            // The text is copied as it is, with nothing trimmed or escaped.
            messagePartAccumulator.Add(messagePart.Text);
        }
    }
}
