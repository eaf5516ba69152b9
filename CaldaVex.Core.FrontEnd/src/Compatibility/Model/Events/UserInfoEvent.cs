using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// Chat event for user information events
    /// </summary>
    public class UserInfoEvent : ChatEvent
    {
        /// <summary>
        /// Initializes an instance of the <see cref="UserInfoEvent"/> class
        /// </summary>
        public UserInfoEvent()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="UserInfoEvent"/> class
        /// </summary>
        /// <param name="user"><see cref="User"/></param>
        public UserInfoEvent(User user)
        {
            // ApplyIfSamePresence is never set by a constructor and defaults to false.
            User = user;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="UserInfoEvent"/> class
        /// </summary>
        /// <param name="user"><see cref="User"/></param>
        /// <param name="reason">Typically mode</param>
        public UserInfoEvent(User user, string reason) : this(user)
        {
            // Chains to the single-argument constructor so User is set before Reason.
            Reason = reason;
        }

        /// <summary>
        /// Boolean whether apply new event if the presence value has not changed between this and previous events
        /// </summary>
        public bool ApplyIfSamePresence { get; set; }

        /// <summary>
        /// Gets or sets the indication for the reason
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="User"/>
        /// </summary>
        public User User { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Dispatches to the visitor overload for this exact event type.
            visitor.Visit(this);
        }
    }
}
