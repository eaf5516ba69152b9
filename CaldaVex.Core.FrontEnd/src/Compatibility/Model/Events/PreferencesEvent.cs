using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// This event is raised when custom preferences are received from the server.
    /// </summary>
    public class PreferencesEvent : ChatEvent
    {
        /// <summary>
        /// Creates an instance of <see cref="PreferencesEvent" />.
        /// </summary>
        public PreferencesEvent(PreferencesBundle preferences)
        {
            // The bundle is stored as given, so a null bundle is kept and must be handled by
            // visitors.
            Preferences = preferences;
        }
        
        /// <summary>
        /// Gets or sets the the user preferences.
        /// </summary>
        public PreferencesBundle Preferences { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Double dispatch: the visitor overload is chosen by this static type, so each event
            // type needs its own Visit overload.
            visitor.Visit(this);
        }
    }
}
