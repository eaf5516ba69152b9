/*
 * Builds the MessageData for an inbound wrapped chat message. The wrapped parts go through the
 * injected part formatter and then the trimmer. The result becomes story content when the first
 * raw part is a story title, and plain message content otherwise. The alert flag is copied from
 * the message, and the metadata is always empty.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class WrappedChatMessageMessagePartsToMessageContentFormatter : IMessageFormatter<WrappedChatMessage, MessageData>
    {
        private readonly IMessageFormatter<IEnumerable<IWrappedMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter;
        private readonly IMessageTrimmer messageTrimmer;

        public WrappedChatMessageMessagePartsToMessageContentFormatter(IMessageFormatter<IEnumerable<IWrappedMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter, IMessageTrimmer messageTrimmer)
        {
            AssertionHelper.NotNull(messagePartFormatter, nameof(messagePartFormatter));
            AssertionHelper.NotNull(messageTrimmer, nameof(messageTrimmer));

            this.messagePartFormatter = messagePartFormatter;
            this.messageTrimmer = messageTrimmer;
        }

        public MessageData Format(WrappedChatMessage message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            // The raw parts are read once and used both for formatting and for the story title
            // check below.
            var messageParts = message.FormattedMessageParts.Value;
            var formattedMessageParts = this.messagePartFormatter.Format(messageParts);
            var messageFragmentParts = this.messageTrimmer.Trim(formattedMessageParts);

            // The check runs on the raw parts, not on the formatted ones, because the story title
            // converter adds nothing to the output. The title text therefore reaches StoryContent
            // only through this branch.
            if (messageParts.FirstOrDefault() is WrappedStoryTitleMessagePart storyMessagePart)
            {
                // The trimmed parts become the story body, and the title comes from the first raw
                // part's DisplayText.
                return new MessageData(new StoryContent(storyMessagePart.DisplayText, messageFragmentParts, message.IsAlert), Enumerable.Empty<IMessageMetadata>());
            }

            var messageContent = new MessageContent(messageFragmentParts, message.IsAlert);

            return new MessageData(messageContent, Enumerable.Empty<IMessageMetadata>());
        }
    }
}
