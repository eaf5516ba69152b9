namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// The source of a Tls authentication failure reason.
    /// </summary>
    public enum WrappedAuthenticationFailureReason
    {
        /// <summary>
        /// The credentials were rejected.
        /// </summary>
        InvalidCredentials,

        MissingCredentials,

        NoAuthenticatingAuthority,

        NoCommonProtocols,

        /// <summary>
        /// Authentication did not fail.
        /// </summary>
        None,

        /// <summary>
        /// The clocks of the two hosts differ too much.
        /// </summary>
        SkewedClock,

        UnchallengingServer
    }
}
