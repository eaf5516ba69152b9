using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Users;
using System.Diagnostics.CodeAnalysis;

namespace CaldaVex.Core.Ucma.Runtime
{
    /// <summary>
    /// Fixed capability values that the connector reports to its callers. Every property is
    /// get-only, so the values can be set only at construction and never change afterwards.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This does have fairly high coupling to other classes; but this is acceptable considering it encapsulates capabilities of the connector and would not have more behaviour.")]
    internal sealed class UcmaCapabilities : ICapabilities
    {
        public bool AddingSelfAsContactSupported { get; }
        public ChatCapabilitySupport AlertMessagesSupported { get; }
        public ChatCapabilitySupport ChatHistorySupported { get; }
        public SupportedFilterCriteria FilterCriteria { get; }
        public SupportedHistorySearchCriteria HistorySearchCriteria { get; }
        public bool InvitationsSupported { get; }
        /// <summary>
        /// The upper bound on messages returned by a single history search.
        /// </summary>
        public int MaxMessagesFromHistorySearch { get; }
        public IEnumerable<PresenceState> PresenceStates { get; }
        /// <summary>
        /// For each chat type, lists the message part types that can be sent in that kind of chat.
        /// </summary>
        public IReadOnlyDictionary<ChatType, IEnumerable<Type>> SupportedMessagePartTypes { get; }
        public ChatCapabilitySupport SendingMultilineMessagesSupported { get; }
        public bool SendingMessagesToOfflineUsersSupported { get; }
        public ChatCapabilitySupport SendingStoriesSupported { get; }
        public bool SendingFormattedStoriesSupported { get; }
        public bool UserNotesSupported { get; }
        /// <summary>
        /// How long a composing state is shown before it lapses when no further update arrives.
        /// </summary>
        public TimeSpan ComposingStateTimeoutInterval { get; }
        public int AliasMaxLength { get; }
    }
}
