/*
 * Preference item for a chat: its name and URI, whether it is joined, the ids and times of the
 * last read and last received messages, and a parent id.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal interface IChatPreferenceItem : IAbstractPreferenceItem
    {
        string Name { get; set; }
        string Uri { get; set; }

        bool Joined { get; set; }
        long LastReadMessageId { get; set; }
        DateTime LastReadMessageTime { get; set; }
        long LastReceivedMessageId { get; set; }
        DateTime LastReceivedMessageTime { get; set; }
        int ParentId { get; set; }
    }
}
