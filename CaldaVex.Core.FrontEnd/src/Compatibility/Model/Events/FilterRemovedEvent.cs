/*
 * Identifies a removed filter by its string ID only, unlike the added and updated filter events,
 * which carry a whole FilterPreference.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class FilterRemovedEvent : ChatEvent
    {
        public FilterRemovedEvent()
        {
        }

        public FilterRemovedEvent(string filterId)
        {
            this.FilterId = filterId;
        }

        public string FilterId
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
