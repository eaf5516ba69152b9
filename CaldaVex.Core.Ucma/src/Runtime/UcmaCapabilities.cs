/*
 * Describes which chat features the connector offers, through the ICapabilities interface. All
 * values are fixed in the constructor and exposed as get-only properties. Only chat history
 * support and the composing-state timeout depend on constructor arguments.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Users;
using System.Diagnostics.CodeAnalysis;

namespace CaldaVex.Core.Ucma.Runtime
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This does have fairly high coupling to other classes; but this is acceptable considering it encapsulates capabilities of the connector and would not have more behaviour.")]
    internal sealed class UcmaCapabilities : ICapabilities
    {
        /// <summary>
        /// Private chat history is only offered when it is loaded from Exchange; group chat
        /// history always comes from the chat server.
        /// </summary>
        public UcmaCapabilities(bool isPrivateConversationHistoryLoadingEnabled, TimeSpan composingStateTimeoutInterval)
        {
            // All three chat types in SupportedMessagePartTypes share this one array instance, so
            // every chat type accepts the same six message part kinds.
            IEnumerable<Type> privateMessagePartTypes = new[] { typeof(PlainTextMessagePart), typeof(HyperlinkMessagePart), typeof(UserLinkMessagePart), typeof(GroupLinkMessagePart), typeof(EmojiMessagePart), typeof(DownloadLinkMessagePart) };

            AddingSelfAsContactSupported = false;
            AlertMessagesSupported = ChatCapabilitySupport.Private | ChatCapabilitySupport.Group;
            // For example, passing false gives Group only, and passing true gives Private | Group;
            // alert messages and multiline sending, by contrast, are always both.
            ChatHistorySupported = isPrivateConversationHistoryLoadingEnabled ? ChatCapabilitySupport.Private | ChatCapabilitySupport.Group : ChatCapabilitySupport.Group;
            // These flags are combined with bitwise OR, so a consumer tests each filter option
            // separately against this value.
            FilterCriteria = SupportedFilterCriteria.Enabled | SupportedFilterCriteria.ChatsAny | SupportedFilterCriteria.ChatsGroup | SupportedFilterCriteria.ChatsPrivate | SupportedFilterCriteria.ChatsSpecific
                | SupportedFilterCriteria.SendersAny | SupportedFilterCriteria.SendersMe | SupportedFilterCriteria.SendersNotMe | SupportedFilterCriteria.SendersSpecific
                | SupportedFilterCriteria.TextAll | SupportedFilterCriteria.TextCase | SupportedFilterCriteria.TextWhole | SupportedFilterCriteria.MarkAsRead;
            // History search offers only the any/all, case and exact options; other
            // SupportedHistorySearchCriteria flags stay unset.
            HistorySearchCriteria = SupportedHistorySearchCriteria.AnyAll | SupportedHistorySearchCriteria.Case | SupportedHistorySearchCriteria.Exact;
            InvitationsSupported = true;
            // Consumers get at most 50 messages back from one history search.
            MaxMessagesFromHistorySearch = 50;
            // Exactly these six presence states are offered, in this order.
            PresenceStates = new[] { PresenceState.Available, PresenceState.Busy, PresenceState.DoNotDisturb, PresenceState.BeRightBack, PresenceState.Away, PresenceState.Offline };
            SupportedMessagePartTypes = new Dictionary<ChatType, IEnumerable<Type>>
            {
                { ChatType.Private, privateMessagePartTypes },
                { ChatType.Multiparty, privateMessagePartTypes },
                { ChatType.Group, privateMessagePartTypes },
            };
            SendingMultilineMessagesSupported = ChatCapabilitySupport.Private | ChatCapabilitySupport.Group;
            SendingMessagesToOfflineUsersSupported = false;
            // Stories can be sent only in group chats, and SendingFormattedStoriesSupported below
            // is false, so they go out unformatted.
            SendingStoriesSupported = ChatCapabilitySupport.Group;
            SendingFormattedStoriesSupported = false;
            UserNotesSupported = true;
            // Stored as given, with no range check, so a zero or negative interval is passed on
            // unchanged.
            ComposingStateTimeoutInterval = composingStateTimeoutInterval;
            // Aliases are limited to 1000 characters.
            AliasMaxLength = 1000;
        }

        public bool AddingSelfAsContactSupported { get; }
        public ChatCapabilitySupport AlertMessagesSupported { get; }
        public ChatCapabilitySupport ChatHistorySupported { get; }
        public SupportedFilterCriteria FilterCriteria { get; }
        public SupportedHistorySearchCriteria HistorySearchCriteria { get; }
        public bool InvitationsSupported { get; }
        public int MaxMessagesFromHistorySearch { get; }
        public IEnumerable<PresenceState> PresenceStates { get; }
        public IReadOnlyDictionary<ChatType, IEnumerable<Type>> SupportedMessagePartTypes { get; }
        public ChatCapabilitySupport SendingMultilineMessagesSupported { get; }
        public bool SendingMessagesToOfflineUsersSupported { get; }
        public ChatCapabilitySupport SendingStoriesSupported { get; }
        public bool SendingFormattedStoriesSupported { get; }
        public bool UserNotesSupported { get; }
        public TimeSpan ComposingStateTimeoutInterval { get; }
        public int AliasMaxLength { get; }
    }
}
