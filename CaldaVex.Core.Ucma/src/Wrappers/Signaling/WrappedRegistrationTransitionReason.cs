namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Specifies the endpoint state transition state.
    /// </summary>
    public enum WrappedRegistrationTransitionReason
    {
        /// <summary>
        /// The endpoint needs credentials to be registered.
        /// </summary>
        Authentication,

        /// <summary>
        /// The connection to the registrar was lost.
        /// </summary>
        ConnectionDropped,

        /// <summary>
        /// No connection to the registrar could be made.
        /// </summary>
        ConnectionFailure,

        /// <summary>
        /// Endpoint registration failed due to incorrect or unsupported credentials.
        /// </summary>
        Credentials,

        /// <summary>
        /// No specific reason is given for the transition.
        /// </summary>
        None,

        /// <summary>
        /// Another registrar is now preferred, so the endpoint registers again.
        /// </summary>
        PreferredRegistrarChanged,

        /// <summary>
        /// The endpoint is due for a registration refresh.
        /// </summary>
        RegistrationRefresh,

        /// <summary>
        /// The registrar did not respond in time.
        /// </summary>
        Timeout,

        /// <summary>
        /// Too many endpoints for the assigned user are already active.
        /// </summary>
        TooManyActiveEndpoint,

        /// <summary>
        /// The user may not register this endpoint.
        /// </summary>
        UnauthorizedAccess,

        /// <summary>
        /// The user of the endpoint changed.
        /// </summary>
        UserChanged,

        /// <summary>
        /// User moved on the network.
        /// </summary>
        UserMoved,

        /// <summary>
        /// The user services associated with the endpoint are out of service.
        /// </summary>
        UserServicesUnavailable
    }
}
