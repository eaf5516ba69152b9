using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Abstract base for all implemenations of <see cref="IMessageContentTransformer"/>.
    /// </summary>
    public abstract class AbstractMessageContentTransformer : IMessageContentTransformer
    {
        /// <summary>
        /// Transforms the specified <see cref="IMessageContent"/>.
        /// </summary>
        /// <param name="content">The <see cref="IMessageContent"/> to transform.</param>
        /// <returns>The transformed <see cref="IMessageContent"/></returns>
        public IMessageContent Transform(IMessageContent content)
        {
            AssertionHelper.NotNull(content, "content");

            // Only StoryContent and MessageContent are handled; any other content type ends in the
            // ArgumentException below.
            var storyContent = content as StoryContent;
            if (storyContent != null)
            {
                var body = Transform(storyContent.Body);
                // The content is rebuilt only when the part transform returned a different
                // sequence instance. Returning the same instance keeps the original content, which
                // lets ConditionalMessageTransformer keep the original message. Subject and alert
                // flag are carried over unchanged.
                if (!ReferenceEquals(body, storyContent.Body))
                    return new StoryContent(storyContent.Subject, body, storyContent.IsAlert);
                return storyContent;
            }

            var messageContent = content as MessageContent;
            if (messageContent != null)
            {
                var body = Transform(messageContent.Body);
                if (!ReferenceEquals(body, messageContent.Body))
                    return new MessageContent(body, messageContent.IsAlert);
                return messageContent;
            }

            throw new ArgumentException(String.Format("Cannot transform message content '{0}' as it is not a known message " +
                "content type.", content));
        }

        /// <summary>
        /// Transforms the specified <paramref name="messageParts" />.
        /// </summary>
        /// <param name="messageParts">The sequence of <see cref="IMessagePart" />s to transform.</param>
        /// <returns>The transformed sequence of <see cref="IMessagePart" />s.</returns>
        protected abstract IEnumerable<IMessagePart> Transform(IEnumerable<IMessagePart> messageParts);
    }
}
