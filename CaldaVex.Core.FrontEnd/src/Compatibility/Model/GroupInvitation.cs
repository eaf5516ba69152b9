/*
 * Records an invitation to a group with an invite number, a timestamp and whether it is still new;
 * every field can be changed after construction.
 */
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model;

public class GroupInvitation
{
    public GroupInvitation(Group group, bool isNew, long timestamp, int inviteId)
    {
        Group = group;
        IsNew = isNew;
        Timestamp = timestamp;
        InviteId = inviteId;
    }

    public Group Group { get; set; }

    public int InviteId { get; set; }

    public bool IsNew { get; set; }

    public long Timestamp { get; set; }
}
