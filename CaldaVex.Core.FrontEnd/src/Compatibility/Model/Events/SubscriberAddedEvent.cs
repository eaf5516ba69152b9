namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// Chat event where a subscriber gets added
    /// </summary>
    public class SubscriberAddedEvent : ChatEvent
    {
        /// <summary>
        /// Overriden. Initializes a new instance of the <see cref="SubscriberAddedEvent"/> class.
        /// </summary>
        public SubscriberAddedEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriberAddedEvent"/> class.
        /// </summary>
        /// <param name="subscriberId">Id of the subscriber</param>
        /// <param name="subscriberName">Name of the subscriber</param>
        /// <param name="subscriberDisplayName">Display name of the subscriber</param>
        public SubscriberAddedEvent(string subscriberId, string subscriberName, string subscriberDisplayName)
        {
            // All three values are stored as given; none is checked for null or empty.
            SubscriberId = subscriberId;
            SubscriberName = subscriberName;
            SubscriberDisplayName = subscriberDisplayName;
        }

        /// <summary>
        /// Gets or sets the display name of the subscriber
        /// </summary>
        public string SubscriberDisplayName { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the subscriber
        /// </summary>
        public string SubscriberName { get; set;  }
        
        /// <summary>
        /// Gets or sets the id of the subscriber
        /// </summary>
        public string SubscriberId { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Dispatches to the visitor overload for this exact event type.
            visitor.Visit(this);
        }
    }
}
