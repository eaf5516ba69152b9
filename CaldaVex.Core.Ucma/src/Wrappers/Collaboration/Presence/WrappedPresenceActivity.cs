namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes the <see cref="WrappedPresenceActivity"/> of the user.
    /// </summary>
    public sealed class WrappedPresenceActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedPresenceActivity"/> class.
        /// </summary>
        /// <param name="activityToken">The activity token for the current state of the contact.</param>
        public WrappedPresenceActivity(string activityToken)
        {
            // The token is not checked, so it may be null or empty.
            this.ActivityToken = activityToken;
        }

        /// <summary>
        /// Gets the activity token for the current state of the contact.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> value that holds the activity token for the current state of the contact.
        /// </value>
        public string ActivityToken { get; }
    }
}
