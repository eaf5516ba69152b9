namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Specifies the origin of presence published to the presence server.
    /// </summary>
    public enum WrappedPresenceStateType
    {
        /// <summary>
        /// The origin of the state is not known.
        /// </summary>
        Unknown,

        /// <summary>
        /// State combined across all sources.
        /// </summary>
        AggregateState,

        AggregateEndpointState,

        /// <summary>
        /// State set by the user directly.
        /// </summary>
        UserState,

        PhoneState,

        EndpointState,

        CalendarState
    }
}
