namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// The canonical availability of a <see cref="IWrappedRemotePresentity"/> in interpreting presence content.
    /// </summary>
    public enum WrappedPresenceAvailability
    {
        /// <summary>
        /// The availability of a presentity for which one or more reachable endpoints are not publishing state.
        /// </summary>
        None = 0,

        /// <summary>
        /// A presentity's state.
        /// </summary>
        Online = 3000,

        /// <summary>
        /// Online but idle; the values are ordered, so comparisons rank availability.
        /// </summary>
        IdleOnline = 4500,

        Busy = 6000,

        IdleBusy = 7500,

        DoNotDisturb = 9000,

        BeRightBack = 12000,

        Away = 15000,

        /// <summary>
        /// Highest value; a larger number means less available, from Online 3000 to Offline 18000.
        /// </summary>
        Offline = 18000
    }
}
