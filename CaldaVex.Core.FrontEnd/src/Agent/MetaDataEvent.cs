namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// A specific instance of an event describing a meta data item being changed.
    /// </summary>
    public class MetaDataEvent : BaseSubscriptionEvent
    {
        /// <summary>
        /// Gets the name of the event as a string.
        /// </summary>
        /// <value>The event name.</value>
        public const string TypeName = "meta-data";

        /// <summary>
        /// Gets or sets the string key of the meta data item.
        /// </summary>
        /// <value>The key of the meta data item.</value>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the string value of the meta data item.
        /// </summary>
        /// <value>The value of the meta data item.</value>
        public string Value { get; set; }

        /// <summary>
        /// Check if the passed in event predicate causes an event match meaning the event occurance should be reported.
        /// </summary>
        /// <param name="eventPredicate">The predicate to check.</param>
        /// <returns>
        ///   <c>true</c> if a match occured; otherwise, <c>false</c>.
        /// </returns>
        public override bool Check(IEventPredicate eventPredicate)
        {
            // Calls the Match overload for MetaDataEvent; each event type needs its own override
            // so the predicate sees the concrete type.
            return eventPredicate.Match(this);
        }
    }
}
