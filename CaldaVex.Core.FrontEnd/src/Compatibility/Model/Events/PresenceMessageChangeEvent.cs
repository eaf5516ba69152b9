using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// This event is raised when an individual presence message is received from the server due to the current user setting or changing a presence message.
    /// </summary>
    public class PresenceMessageChangeEvent : ChatEvent
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of <see cref="PresenceMessageChangeEvent" />.
        /// </summary>
        /// <param name="presence"></param>
        public PresenceMessageChangeEvent(PresenceStateDescriptionPair presence)
        {
            // The pair is stored by reference, so later changes to its state or description show
            // through this event.
            Presence = presence;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the new presence message for the current user.
        /// </summary>
        public PresenceStateDescriptionPair Presence { get; set; }
        #endregion

        #region ChatEvent implementation
        internal override void Accept(IChatEventVisitor visitor)
        {
            // Dispatches to the visitor overload for this exact event type.
            visitor.Visit(this);
        }
        #endregion
    }
}
