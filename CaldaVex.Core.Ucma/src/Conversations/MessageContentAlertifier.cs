/*
 * Returns message content marked as an alert: content that already is an alert comes back
 * unchanged, while plain MessageContent or StoryContent is rebuilt with the same body (and
 * subject) and the alert flag set to true. Any other content type throws an ArgumentException.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Default implementation of the <see cref="IMessageContentAlertifier"/> used to ensure
    /// message content is marked as an alert.
    /// </summary>
    internal sealed class MessageContentAlertifier : IMessageContentAlertifier
    {
        /// <inheritdoc />
        public IMessageContent EnsureAlerted(IMessageContent content)
        {
            AssertionHelper.NotNull(content, "content");
            var messageContent = content as MessageContent;
            if (messageContent != null)
            {
                // When already alerted, the caller gets back the very instance it passed in rather
                // than a copy.
                return messageContent.IsAlert
                    ? messageContent
                    : new MessageContent(messageContent.Body, true);
            }

            var storyContent = content as StoryContent;
            if (storyContent != null)
            {
                return storyContent.IsAlert
                    ? storyContent
                    : new StoryContent(storyContent.Subject, storyContent.Body, true);
            }

            throw new ArgumentException(string.Format("Cannot ensure message content is alerted as the message content '{0}' is not recognized.", content), "content");
        }
    }
}
