namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// A presence publication expiry policy.
    /// </summary>
    public enum WrappedExpiryPolicy
    {
        /// <summary>
        /// The publication expires when the publishing endpoint goes away.
        /// </summary>
        Endpoint,

        /// <summary>
        /// The publication never expires on its own.
        /// </summary>
        Persistent,

        /// <summary>
        /// Expires with the user.
        /// </summary>
        User,

        /// <summary>
        /// Expires after a set time.
        /// </summary>
        Time,

        /// <summary>
        /// A third party defined policy type.
        /// </summary>
        Custom,

        /// <summary>
        /// No policy is known.
        /// </summary>
        Undefined
    }
}
