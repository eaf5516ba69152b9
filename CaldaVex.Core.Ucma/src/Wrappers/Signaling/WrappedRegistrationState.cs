namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Specifies the state of a <see cref="IWrappedSipEndpoint"/>.
    /// </summary>
    public enum WrappedRegistrationState
    {
        /// <summary>
        /// Registration is in progress.
        /// </summary>
        Registering,

        Registered,

        Unregistering,

        /// <summary>
        /// Not registered, the state both before registering and after unregistering.
        /// </summary>
        Unregistered
    }
}
