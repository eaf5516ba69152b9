namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// This event is raised as notification of preferences successfully saved.
    /// </summary>
    public class PreferencesSavedEvent : ChatEvent
    {
        internal override void Accept(IChatEventVisitor visitor)
        {
            // Carries no data; the event type alone signals the save succeeded.
            visitor.Visit(this);
        }
    }
}
