using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A conversion of <see cref="HashtagMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal sealed class HashtagMessagePartToDisplayTextConverter : AbstractMessagePartConverter<HashtagMessagePart, string>
    {
        /// <summary>
        /// Converts the specified message part and yields display text based on the hashtag.
        /// </summary>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The message part converter to hold the converted hashtag part.</param>
        protected override void Convert(HashtagMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            // The hashtag is added as stored; unlike group and user links, no prefix character is
            // put in front of it.
            messagePartAccumulator.Add(messagePart.Hashtag);
        }
    }
}
