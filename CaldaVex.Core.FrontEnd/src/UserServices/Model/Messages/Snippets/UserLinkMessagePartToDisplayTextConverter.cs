using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A conversion of <see cref="UserLinkMessagePart"/> to <see cref="string"/>.
    /// </summary>
    internal sealed class UserLinkMessagePartToDisplayTextConverter : AbstractMessagePartConverter<UserLinkMessagePart, string>
    {
        /// <summary>
        /// Converts the specified message part and yields display text based on the display name.
        /// </summary>
        /// <param name="messagePart">The message part to convert.</param>
        /// <param name="messagePartAccumulator">The message part converter to hold the converted user link part.</param>
        protected override void Convert(UserLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            // The "@" goes in front so that a user mention can be told apart from ordinary text.
            messagePartAccumulator
                .Add("@")
                .Add(messagePart.DisplayName);
        }
    }
}
