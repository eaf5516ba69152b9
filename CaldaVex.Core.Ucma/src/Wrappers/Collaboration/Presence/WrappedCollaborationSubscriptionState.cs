namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// The subscription state of an underlying subscription of a presence information consumer.
    /// </summary>
    public enum WrappedCollaborationSubscriptionState
    {
        /// <summary>
        /// The underlying subscription is idle.
        /// </summary>
        Idle,

        /// <summary>
        /// The underlying subscription is sending a subscription request and waiting for a response.
        /// </summary>
        Subscribing,

        /// <summary>
        /// The underlying subscription is subscribed and will receive notifications.
        /// </summary>
        Subscribed,

        /// <summary>
        /// The underlying subscription is waiting to attempt another subscription request.
        /// </summary>
        WaitingForRetry,

        /// <summary>
        /// The underlying subscription is sending an unsubscription request and waiting for a response.
        /// </summary>
        Unsubscribing,

        /// <summary>
        /// The underlying subscription is terminated.
        /// </summary>
        Terminated
    }
}
