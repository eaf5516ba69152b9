/*
 * Carries an updated FilterPreference as a visitable chat event. Its shape matches the
 * added-filter event, so consumers can tell the two apart only by their concrete type.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Filter;

    public class FilterUpdatedEvent : ChatEvent
    {
        public FilterUpdatedEvent()
        {
        }

        public FilterUpdatedEvent(FilterPreference filterPreference)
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
