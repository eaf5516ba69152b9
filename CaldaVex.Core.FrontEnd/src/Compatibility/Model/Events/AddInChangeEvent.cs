/*
 * Pairs a group ID with an add-in string as a chat event. The parameterless constructor leaves
 * both values null, so they must be filled through the setters before use.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class AddInChangeEvent : ChatEvent
    {
        public AddInChangeEvent()
        {
        }

        public AddInChangeEvent(string groupId, string addIn)
        {
            this.GroupId = groupId;
            this.AddIn = addIn;
        }

        public string AddIn
        {
            get;
            set;
        }

        public string GroupId
        {
            get;
            set;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
