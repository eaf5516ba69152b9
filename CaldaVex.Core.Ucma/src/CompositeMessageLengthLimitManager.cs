/*
 * Answers message-length questions by passing each call to one of two inner managers chosen by
 * chat type. Group chats go to the group-chat manager, while multiparty and private chats share
 * the instant-messaging manager. The chat type is passed on unchanged, so the inner manager can
 * still tell multiparty and private apart. Any other enum value, such as an undefined one cast
 * from an integer, throws ArgumentException and reaches neither manager. Both managers are
 * required at construction and are never replaced, so routing is fixed for the life of the
 * instance.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    internal sealed class CompositeMessageLengthLimitManager : IMessageLengthLimitManager
    {
        /// <summary>
        /// Receives only ChatType.Group requests.
        /// </summary>
        private readonly IMessageLengthLimitManager groupChatBasedMessageLengthLimitManager;

        /// <summary>
        /// Receives both ChatType.Multiparty and ChatType.Private requests.
        /// </summary>
        private readonly IMessageLengthLimitManager instantMessagingBasedMessageLengthLimitManager;

        public CompositeMessageLengthLimitManager(IMessageLengthLimitManager groupChatBasedMessageLengthLimitManager,
                                                  IMessageLengthLimitManager instantMessagingBasedMessageLengthLimitManager)
        {
            AssertionHelper.NotNull(groupChatBasedMessageLengthLimitManager, "groupChatBasedMessageLengthLimitManager");
            AssertionHelper.NotNull(instantMessagingBasedMessageLengthLimitManager, "instantMessagingBasedMessageLengthLimitManager");

            this.groupChatBasedMessageLengthLimitManager = groupChatBasedMessageLengthLimitManager;
            this.instantMessagingBasedMessageLengthLimitManager = instantMessagingBasedMessageLengthLimitManager;
        }

        /// <summary>
        /// Each of the four methods below uses the same three-way switch; a new ChatType value
        /// needs a case added in each of them, or it falls into the default throw.
        /// </summary>
        public MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType)
        {
            switch (chatType)
            {
                case ChatType.Group:
                    // Example: GetMaxStoryLength(ChatType.Group) returns whatever the group-chat
                    // manager returns for Group, unaltered.
                    return this.groupChatBasedMessageLengthLimitManager.GetMaxStoryLength(chatType);

                case ChatType.Multiparty:
                case ChatType.Private:
                    // Multiparty falls through to the Private case, so both types are answered by
                    // one manager.
                    return this.instantMessagingBasedMessageLengthLimitManager.GetMaxStoryLength(chatType);

                default:
                    throw new ArgumentException(string.Format("Cannot determine maximum story length for unrecognized chat type '{0}'.", chatType));
            }
        }

        public int GetMaxStoryTitleLength(ChatType chatType)
        {
            switch (chatType)
            {
                case ChatType.Group:
                    return this.groupChatBasedMessageLengthLimitManager.GetMaxStoryTitleLength(chatType);

                case ChatType.Multiparty:
                case ChatType.Private:
                    return this.instantMessagingBasedMessageLengthLimitManager.GetMaxStoryTitleLength(chatType);

                default:
                    throw new ArgumentException(string.Format("Cannot determine maximum story title length for unrecognized chat type '{0}'.", chatType));
            }
        }

        public MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType)
        {
            switch (chatType)
            {
                case ChatType.Group:
                    return this.groupChatBasedMessageLengthLimitManager.GetMaxMessageLength(chatType);

                case ChatType.Multiparty:
                case ChatType.Private:
                    return this.instantMessagingBasedMessageLengthLimitManager.GetMaxMessageLength(chatType);

                default:
                    throw new ArgumentException(string.Format("Cannot determine maximum message length for unrecognized chat type '{0}'.", chatType));
            }
        }

        public int GetMessageLength(ChatType chatType, MessageData messageContent)
        {
            // The null check runs before the switch, so null content throws for every chat type,
            // including unrecognised ones.
            AssertionHelper.NotNull(messageContent, "messageContent");

            switch (chatType)
            {
                case ChatType.Group:
                    return this.groupChatBasedMessageLengthLimitManager.GetMessageLength(chatType, messageContent);

                case ChatType.Multiparty:
                case ChatType.Private:
                    return this.instantMessagingBasedMessageLengthLimitManager.GetMessageLength(chatType, messageContent);

                default:
                    throw new ArgumentException(string.Format("Cannot determine message length for unrecognized chat type '{0}'.", chatType));
            }
        }
    }
}
