namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// This event is raised when a user changes their nickname or client state
    /// </summary>
    public class UserNameChangeEvent : ChatEvent
    {
        /// <summary>
        /// Gets or sets the new nick name
        /// </summary>
        public string NewUserName { get; set; }

        /// <summary>
        /// Gets or sets the previous nick name
        /// </summary>
        public string PreviousUserName { get; set; }

        /// <summary>
        /// Gets or sets the user id
        /// </summary>
        public string UserId { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Any of the three names may be null when the event is built through its property
            // setters.
            visitor.Visit(this);
        }
    }
}
