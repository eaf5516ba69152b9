/*
 * Preference item for an invitation, with name, URI, received date, a new flag and the last invite
 * id.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal interface IInvitationPreferenceItem : IAbstractPreferenceItem
    {
        bool IsNew { get; set; }
        int LastInviteId { get; set; }
        string Name { get; set; }
        DateTime ReceivedDate { get; set; }
        String Uri { get; set; }
    }
}
