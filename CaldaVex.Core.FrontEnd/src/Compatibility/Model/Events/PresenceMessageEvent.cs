using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// All the presence messages available.
    /// </summary>
    public class PresenceMessageEvent : ChatEvent
    {
        /// <summary>
        /// Creates an instance of <see cref="PresenceMessageEvent" />.
        /// </summary>
        /// <param name="messages"></param>
        public PresenceMessageEvent(IEnumerable<PresenceStateDescriptionPair> messages)
        {
            // The sequence is stored as given, not copied; a lazy sequence is evaluated each time
            // a consumer enumerates it.
            Messages = messages;
        }

        /// <summary>
        /// Gets or sets the the presence messages list.
        /// </summary>
        public IEnumerable<PresenceStateDescriptionPair> Messages { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Dispatches to the visitor overload for this exact event type.
            visitor.Visit(this);
        }
    }
}
