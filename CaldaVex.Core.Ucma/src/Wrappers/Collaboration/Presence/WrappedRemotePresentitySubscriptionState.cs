namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// The state of an underlying subscription of a <see cref="IWrappedRemotePresentity"/>.
    /// </summary>
    public enum WrappedRemotePresentitySubscriptionState
    {
        Idle,

        Subscribing,

        Subscribed,

        /// <summary>
        /// Presence is being fetched by one-time polling instead of a standing subscription.
        /// </summary>
        Polling,

        WaitingForRetry,

        Unsubscribing,

        /// <summary>
        /// Final state; no further notifications arrive.
        /// </summary>
        Terminated
    }
}
