/*
 * Holds a group ID with its previous and new names. It has only the implicit constructor, so
 * callers set each property.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class GroupNameChangedEvent : ChatEvent
    {
        public string NewGroupName { get; set; }

        public string PreviousGroupName { get; set; }

        public string GroupId { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
