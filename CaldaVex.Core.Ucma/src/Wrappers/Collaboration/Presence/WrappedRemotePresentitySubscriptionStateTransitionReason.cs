namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// The reason for which a <see cref="IWrappedRemotePresentity"/>, <see cref="IWrappedRemotePresence"/>,
    /// <see cref="IWrappedRemotePresenceView"/>, or <see cref="ISubscriptionListener"/> underlying subscription changes state.
    /// </summary>
    public enum WrappedRemotePresentitySubscriptionStateTransitionReason
    {
        /// <summary>
        /// No specific reason is given for the transition.
        /// </summary>
        None,

        /// <summary>
        /// The server refused the subscription because the subscription count was at its limit.
        /// </summary>
        SubscriptionLimitReached,

        /// <summary>
        /// Automated service.
        /// </summary>
        AutomatedService
    }
}
