/*
 * Maps an inbound chat room link to the matching link type. A link that ChatIdHelper classes as
 * private becomes a user link, and any other type becomes a group link. The link's string form is
 * the target in both cases.
 */
using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class WrappedChatRoomLinkMessagePartToGroupLinkMessagePartConverter : AbstractWrappedMessagePartConverter<WrappedChatRoomLinkMessagePart, IMessagePart>
    {
        protected override void Convert(WrappedChatRoomLinkMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));
            IMessagePart result;

            // Chat room links may also point at 1:1 chats, so the link type is guessed from the resulting URI
            var chatType = ChatIdHelper.GetChatType(messagePart.ChatRoomLink.ToString());
            if (chatType == ChatType.Private)
            {
                // Private links keep the display text exactly as given, so a leading "#" is not
                // removed here.
                result = new UserLinkMessagePart(messagePart.DisplayText, messagePart.ChatRoomLink.ToString());
            }
            else
            {
                string displayText = messagePart.DisplayText;

                // Only one leading "#" is removed, with an ordinal comparison, so "#general"
                // becomes "general" and "##x" becomes "#x".
                displayText = displayText.StartsWith("#", StringComparison.Ordinal) ? displayText.Substring(1) : displayText;
                result      = new GroupLinkMessagePart(displayText, messagePart.ChatRoomLink.ToString());
            }

            messagePartAccumulator.Add(result);
        }
    }
}
