/*
 * Carries one flag telling whether an endpoint is active, and hands itself to a chat event visitor
 * through Accept.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class ActiveEndpointChangedEvent : ChatEvent
    {
        public ActiveEndpointChangedEvent(bool active)
        {
            this.Active = active;
        }

        public bool Active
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
