using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A conversion of <see cref="GroupLinkMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal sealed class GroupLinkMessagePartToDisplayTextConverter : AbstractMessagePartConverter<GroupLinkMessagePart, string>
    {
        /// <summary>
        /// Converts the specified message part and yields display text based on the name of the linked group.
        /// </summary>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The message part converter to hold the converted group link part.</param>
        protected override void Convert(GroupLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            // The "#" goes in front so that a group link reads as a tag in the display text.
            messagePartAccumulator
                .Add("#")
                .Add(messagePart.GroupName);
        }
    }
}
