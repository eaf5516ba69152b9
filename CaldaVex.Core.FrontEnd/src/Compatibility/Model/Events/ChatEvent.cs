/*
 * Abstract base for every chat event, which is dispatched to a visitor through Accept.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public abstract class ChatEvent
    {
        protected ChatEvent()
        {
        }

        internal abstract void Accept(IChatEventVisitor visitor);
    }
}
