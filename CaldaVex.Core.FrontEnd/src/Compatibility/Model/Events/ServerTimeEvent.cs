namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// This event is raised when a message is received from the server with the server's current time.
    /// </summary>
    public class ServerTimeEvent : ChatEvent
    {
        /// <summary>
        /// Initializes a new instance of the ServerTimeEvent class
        /// </summary>
        public ServerTimeEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ServerTimeEvent class
        /// </summary>
        public ServerTimeEvent(long serverTime)
        {
            // ServerTime has no setter, so the parameterless constructor always leaves it at zero.
            ServerTime = serverTime;
        }

        public long ServerTime { get; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Dispatches to the visitor overload for this exact event type.
            visitor.Visit(this);
        }
    }
}
