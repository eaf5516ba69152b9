/*
 * Holds a settable sequence of GroupInvitation as a visitable chat event. Invitations starts null.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System.Collections.Generic;

    public class InviteEvent : ChatEvent
    {
        public IEnumerable<GroupInvitation> Invitations { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
