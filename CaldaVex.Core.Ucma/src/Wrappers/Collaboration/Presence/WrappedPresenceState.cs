namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// A user's presence state distinguishes the availability of users in fine-grained detail.
    /// </summary>
    public enum WrappedPresenceState
    {
        /// <summary>
        /// The presentity is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// A user is active and wishes to be alerted to communications attempts.
        /// </summary>
        Available = 3500,

        /// <summary>
        /// Between Available 3500 and AvailableIdle 5000; each state falls inside one
        /// WrappedPresenceAvailability band.
        /// </summary>
        Inactive = 3750,

        /// <summary>
        /// The user is active and wishes to be alerted to communications attempts, 
        /// but has an inactivity policy that determined that the user has not engaged with the current endpoint in an appropriate manner.
        /// </summary>
        AvailableIdle = 5000,

        /// <summary>
        /// Busy 6500 sits just above availability Busy 6000; every state here is its availability
        /// value plus 500.
        /// </summary>
        Busy = 6500,

        BusyIdle = 8000,

        /// <summary>
        /// A user is busy with autoreject notifications enabled.
        /// </summary>
        DoNotDisturb = 9500,

        /// <summary>
        /// Be right back, 500 above availability BeRightBack 12000.
        /// </summary>
        BeRightBack = 12500,

        /// <summary>
        /// A user is away from his / her work area and does not wish to be alerted to communications attempts.
        /// </summary>
        Away = 15500,

        /// <summary>
        /// Offline, the largest value; ordering by value ranks states from most to least available.
        /// </summary>
        Offline = 18500
    }
}
