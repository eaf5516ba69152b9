using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// This event is raised when topic change message is received from the server
    /// </summary>
    public class TopicChangedEvent : ChatEvent
    {
        /// <summary>
        /// Initializes a new instance of the TopicChangedEvent class
        /// </summary>
        public TopicChangedEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TopicChangedEvent class
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="groupId">Group Id</param>
        /// <param name="changes">Group Topic Changes</param>
        public TopicChangedEvent(string userId, string groupId, Dictionary<GroupTopicPart, string> changes)
        {
            // Changes is read-only, so with the parameterless constructor it stays null and
            // callers must check before reading.
            UserId = userId;
            GroupId = groupId;
            // The dictionary is stored by reference; changes made by the caller afterwards show
            // through this event.
            Changes = changes;
        }

        /// <summary>
        /// Gets the dictionary containing group topic changes
        /// </summary>
        public Dictionary<GroupTopicPart, string> Changes { get; }

        /// <summary>
        /// Gets and sets the Group Id
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// Gets and sets the User Id
        /// </summary>
        public string UserId { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Dispatches to the visitor overload for this exact event type.
            visitor.Visit(this);
        }
    }
}
