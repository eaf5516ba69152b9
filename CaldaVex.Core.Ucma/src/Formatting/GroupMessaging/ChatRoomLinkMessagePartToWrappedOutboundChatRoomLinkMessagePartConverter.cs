/*
 * Turns a group link part into an outbound chat room link part. The group id is sanitized and
 * normalized into a group chat URI. The injected resolvers are then asked in order, and the first
 * one that knows the room supplies the summary the outbound part wraps.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class ChatRoomLinkMessagePartToWrappedOutboundChatRoomLinkMessagePartConverter
        : AbstractMessagePartConverter<GroupLinkMessagePart, IWrappedOutboundMessagePart>
    {
        /// <summary>
        /// The resolvers are enumerated on every Convert call, so their order decides which
        /// resolver wins when more than one knows the same room.
        /// </summary>
        private readonly IEnumerable<IWrappedChatRoomSummaryResolver> chatRoomSummaryResolvers;
        private readonly ISanitizationStrategy sanitizationStrategy;

        public ChatRoomLinkMessagePartToWrappedOutboundChatRoomLinkMessagePartConverter(
            IEnumerable<IWrappedChatRoomSummaryResolver> chatRoomSummaryResolvers,
            ISanitizationStrategy sanitizationStrategy)
        {
            AssertionHelper.NotNull(chatRoomSummaryResolvers, "chatRoomSummaryResolvers");
            AssertionHelper.NotNull(sanitizationStrategy, "sanitizationStrategy");

            this.chatRoomSummaryResolvers = chatRoomSummaryResolvers;
            this.sanitizationStrategy = sanitizationStrategy;
        }

        protected override void Convert(GroupLinkMessagePart messagePart, IMessagePartAccumulator<IWrappedOutboundMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // The raw id is never used past this point, so the lookup and the normalized URI both
            // come from the sanitized value.
            string normalizedGroupId = sanitizationStrategy.Sanitize(messagePart.GroupId);            
            
            // If sanitizing leaves nothing, the link is dropped and the accumulator is left
            // unchanged, with no error.
            if (string.IsNullOrEmpty(normalizedGroupId))
            {
                return;
            }

            Uri normalizedGroupUri = ChatIdHelper.CreateNormalizedUri(normalizedGroupId, ChatType.Group);

            foreach (IWrappedChatRoomSummaryResolver chatRoomSummaryResolver in chatRoomSummaryResolvers)
            {
                // The existence check comes before the fetch, so a resolver that doesn't know the
                // room is skipped rather than asked for it.
                if (chatRoomSummaryResolver.HasChatRoomSummaryById(normalizedGroupUri))
                {
                    IWrappedChatRoomSummary chatRoomSummary = chatRoomSummaryResolver.GetChatRoomSummaryById(normalizedGroupUri);
                    messagePartAccumulator.Add(
                        new WrappedOutboundChatRoomLinkMessagePart(chatRoomSummary));

                    // Returning at once means at most one link part is added, even if later
                    // resolvers also know the room.
                    return;
                }
            }

            // A non-empty id that no resolver recognises is an error, unlike an empty id, which is
            // silently skipped.
            throw new ArgumentException("The message part could not be processed by any of the chat room summary resolvers.");
        }
    }
}
