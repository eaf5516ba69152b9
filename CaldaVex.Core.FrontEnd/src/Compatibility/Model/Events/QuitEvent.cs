namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// Chat event that informs the front-end a contact has quit or logged off.
    /// </summary>
    public sealed class QuitEvent : ChatEvent
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="QuitEvent"/> class.
        /// </summary>
        public QuitEvent()
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="QuitEvent"/> class with the specified
        /// name and Id
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userName">The user name.</param>
        public QuitEvent(string userId, string userName)
        {
            // Message is not set by either constructor and stays null unless assigned afterwards.
            UserId = userId;
            UserName = userName;
        }

        /// <summary>
        /// Gets or sets the user name of the contact who has quit or logged off.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the user Id of the contact who has quit or logged off.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the chat message which was sent on logoff.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Overriden. Returns a string representation of this event.
        /// </summary>
        /// <returns>String representation of this event.</returns>
        public override string ToString()
        {
            // UserName is left out of this text; a null UserId or Message appears as empty text
            // between the quotes.
            return "[Quit Event: ParticipantId='" + UserId + "', Message='" + Message + "']";
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Sealed type, so this overload is the final dispatch for quit events.
            visitor.Visit(this);
        }
    }
}
