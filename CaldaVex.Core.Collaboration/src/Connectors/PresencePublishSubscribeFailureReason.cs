namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible reasons for a presence publish or subscribe failure.
    /// </summary>
    public enum PresencePublishSubscribeFailureReason
    {
        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown,

        /// <summary>
        ///     The user does not exist.
        /// </summary>
        UserDoesNotExist,

        /// <summary>
        ///     The users are already subscribed.
        /// </summary>
        UsersAlreadySubscribed
    }
}
