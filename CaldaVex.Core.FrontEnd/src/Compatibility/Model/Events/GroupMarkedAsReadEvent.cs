/*
 * Records the last-read message ID and its time value for a group. All three properties are
 * getter-only, so the values fixed by the constructor cannot be changed afterwards.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public sealed class GroupMarkedAsReadEvent : ChatEvent
    {
        public GroupMarkedAsReadEvent(string groupId, string lastReadMessageId, long lastReadMessageTime)
        {
            this.GroupId = groupId;
            this.LastReadMessageId = lastReadMessageId;
            this.LastReadMessageTime = lastReadMessageTime;
        }

        public string LastReadMessageId
        {
            get;
        }

        public long LastReadMessageTime
        {
            get;
        }

        public string GroupId
        {
            get;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
