namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// This event is invoked when a subscribed user has been disabled
    /// </summary>
    public class UserDisabledEvent : ChatEvent
    {
        /// <summary>
        /// Initializes a new instance of the UserDisabledEvent class
        /// </summary>
        public UserDisabledEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UserDisabledEvent class
        /// </summary>
        /// <param name="userId">User Id of the used disabled</param>
        public UserDisabledEvent(string userId)
        {
            // Only the id is carried; consumers look the user up themselves.
            UserId = userId;
        }

        /// <summary>
        /// Gets or sets the UserId of the disabled user
        /// </summary>
        public string UserId { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Dispatches to the visitor overload for this exact event type.
            visitor.Visit(this);
        }
    }
}
