namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    ///  Defines an object which can be used to match mentions in a message.
    ///  A user is 'mentioned' if they are a part of a <see cref="UserLinkMessagePart" /> in a message.
    /// </summary>
    internal sealed class MentionMatcher : IMentionMatcher
    {
        /// <see cref="IMentionMatcher.ContainsMention" />
        public bool ContainsMention(string userId, ConversationMessageItem message)
        {
            AssertionHelper.NotNull(userId, nameof(userId));
            AssertionHelper.NotNull(message, nameof(message));

            // A user is mentioned only when a user link part carries their ID, compared ignoring
            // case; plain text that happens to contain the ID or a name does not count.
            return GetMessageBody(message)
                .OfType<UserLinkMessagePart>()
                .Any(messagePart => userId.Equals(messagePart.UserId, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<IMessagePart> GetMessageBody(ConversationMessageItem message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            // Only the two content types below have a body to search; any other content type
            // throws rather than reporting no mention.
            var messageContent = message.Message.Content;

            var wellFormedMessageContent = messageContent as MessageContent;
            if (wellFormedMessageContent != null)
            {
                return wellFormedMessageContent.Body;
            }

            var storyContent = messageContent as StoryContent;
            if (storyContent != null)
            {
                return storyContent.Body;
            }

            throw new ArgumentException($"Cannot obtain message body from unknown message type '{message}'.", nameof(message));
        }
    }
}
