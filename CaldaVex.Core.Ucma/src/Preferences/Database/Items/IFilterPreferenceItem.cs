/*
 * Preference item for a message filter. It holds the match settings (text, case, whole words,
 * regex), the channel and user scope as enum values, and the lists of specified channels and
 * users. It also carries the same channel-state members as a chat item. The two lists are
 * get-only, so callers change their contents rather than replace them.
 */
using System;
using CaldaVex.Core.Ucma.Preferences.Database.Values;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal interface IFilterPreferenceItem : IAbstractPreferenceItem
    {
        FilterChannelBehavior ChannelBehavior { get; set; }
        bool Enabled { get; set; }
        bool MatchCase { get; set; }
        bool MatchText { get; set; }
        bool MatchWholeWords { get; set; }
        String Name { get; set; }
        ChannelUriItemList SpecifiedChannels { get; }
        UserUriItemList SpecifiedUsers { get; }
        String TextToMatch { get; set; }
        bool UseRegex { get; set; }
        FilterUserBehavior UserBehavior { get; set; }

        #region "Channels"

        /// <summary>
        /// These repeat the joined, last-read, last-received, URI and parent id members of the chat
        /// item, so a filter can carry channel state.
        /// </summary>
        bool Joined { get; set; }
        long LastReadMessageId { get; set; }
        DateTime LastReadMessageTime { get; set; }
        long LastReceivedMessageId { get; set; }
        DateTime LastReceivedMessageTime { get; set; }
        String Uri { get; set; }
        int ParentId { get; set; }

        #endregion
    }
}
