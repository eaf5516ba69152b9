namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// A specific instance of an event raised by an agent.
    /// </summary>
    public abstract class BaseSubscriptionEvent
    {
        /// <summary>
        /// Gets or sets the ID of the event.
        /// </summary>
        /// <value>The ID of the event.</value>
        public long EventId { get; set; }

        /// <summary>
        /// Gets or sets the unix time the event was raised.
        /// </summary>
        /// <value>The time the event was raised.</value>
        public long Time { get; set; }

        /// <summary>
        /// Check if the passed in event predicate causes an event match meaning the event occurance should be reported.
        /// </summary>
        /// <param name="eventPredicate">The predicate to check.</param>
        /// <returns>
        ///   <c>true</c> if a match occured; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool Check(IEventPredicate eventPredicate);
    }
}
