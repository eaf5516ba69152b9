/*
 * Wraps a FilterPreference as a visitable chat event. The reference is stored as passed, so later
 * changes to that object show through Filter.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Filter;

    public class FilterAddedEvent : ChatEvent
    {
        public FilterAddedEvent()
        {
        }

        public FilterAddedEvent(FilterPreference filterPreference)
        {
            this.Filter = filterPreference;
        }

        public FilterPreference Filter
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
