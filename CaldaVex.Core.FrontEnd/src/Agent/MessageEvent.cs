namespace CaldaVex.Core.FrontEnd.Agent
{
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Model.Messages;

    /// <summary>
    /// An instance of an event describing the receipt of a message from a channel.
    /// </summary>
    public class MessageEvent : BaseSubscriptionEvent
    {
        /// <summary>
        /// Gets the name of the event as a string.
        /// </summary>
        /// <value>The event name.</value>
        public const string TypeName = "message";

        /// <summary>
        /// Gets or sets the string value of the ID of the channel the event is about.
        /// </summary>
        /// <value>The ID of the channel.</value>
        public string ChannelId { get; set; }

        /// <summary>
        /// Gets or sets the string value of the ID of the sender of the message.
        /// </summary>
        /// <value>The ID of the sender.</value>
        public string Sender { get; set; }

        /// <summary>
        /// Gets or sets the string value of the alias of the sender of the message.
        /// </summary>
        /// <value>The alias of the sender.</value>
        public string SenderAlias { get; set; }

        /// <summary>
        /// Gets or sets the subject of the message.
        /// </summary>
        /// <value>The subject of the message.</value>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the content of the message.
        /// </summary>
        /// <value>The content of the message.</value>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets a list of message parts contained within the message.
        /// Eg. Website URL.
        /// </summary>
        /// <value>The list of message parts in the message.</value>
        public IEnumerable<IMessagePart> MessageParts { get; set; }

        /// <summary>
        /// Gets or sets the origin of the message.
        /// </summary>
        /// <value>The origin of the message.</value>
        public EventSource Origin { get; set; }

        /// <summary>
        /// Check if the passed in event predicate causes an event match meaning the event occurance should be reported.
        /// </summary>
        /// <param name="eventPredicate">The predicate to check.</param>
        /// <returns>
        ///   <c>true</c> if a match occured; otherwise, <c>false</c>.
        /// </returns>
        public override bool Check(IEventPredicate eventPredicate)
        {
            // Calls the Match overload for MessageEvent. A subclass that does not override Check
            // is still matched by this overload, not by one of its own, because the overload is
            // picked from the static type of this.
            return eventPredicate.Match(this);
        }
    }
}
