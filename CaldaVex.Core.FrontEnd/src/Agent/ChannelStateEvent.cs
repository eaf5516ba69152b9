namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// A specific instance of an event describing a channel's state being changed.
    /// </summary>
    public class ChannelStateEvent : BaseSubscriptionEvent
    {
        /// <summary>
        /// Gets the name of the event as a string.
        /// </summary>
        /// <value>The event name.</value>
        public const string TypeName = "channel-state";

        /// <summary>
        /// Gets or sets the string value of the ID of the channel the event is about.
        /// </summary>
        /// <value>The ID of the channel.</value>
        public string ChannelId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the channel is active.
        /// </summary>
        /// <value><c>true</c> if the channel is active; otherwise, <c>false</c>.</value>
        public bool Active { get; set; }

        /// <summary>
        /// Check if the passed in event predicate causes an event match meaning the event occurance should be reported.
        /// </summary>
        /// <param name="eventPredicate">The predicate to check.</param>
        /// <returns>
        ///   <c>true</c> if a match occured; otherwise, <c>false</c>.
        /// </returns>
        public override bool Check(IEventPredicate eventPredicate)
        {
            // Double dispatch: the overload of Match taking a ChannelStateEvent is chosen at
            // compile time from the static type of this.
            return eventPredicate.Match(this);
        }
    }
}
