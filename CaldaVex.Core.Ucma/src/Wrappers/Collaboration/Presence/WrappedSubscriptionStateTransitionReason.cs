namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// The reason for which a <see cref="IWrappedRemotePresentity"/>, <see cref="IWrappedRemotePresence"/>,
    /// <see cref="IWrappedRemotePresenceView"/>, or <see cref="ISubscriptionListener"/> underlying subscription changes state.
    /// </summary>
    public enum WrappedSubscriptionStateTransitionReason
    {
        /// <summary>
        /// No specific reason is given for the transition.
        /// </summary>
        None,

        /// <summary>
        /// A subscriber received a response to its subscription request.
        /// </summary>
        ServerEvent,

        /// <summary>
        /// A subscriber sent an unsubscription request and may be waiting for a response.
        /// </summary>
        ClientEvent,

        /// <summary>
        /// The subscription was refused because the subscription count was at its limit.
        /// </summary>
        SubscriptionLimitReached,

        /// <summary>
        /// Automated service.
        /// </summary>
        AutomatedService
    }
}
