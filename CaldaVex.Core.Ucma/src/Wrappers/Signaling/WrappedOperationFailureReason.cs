namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Specifies the source of a failure of a response to a request.
    /// </summary>
    public enum WrappedOperationFailureReason
    {
        /// <summary>
        /// The operation was aborted before it completed.
        /// </summary>
        Aborted,

        /// <summary>
        /// The connection was throttled.
        /// </summary>
        ConnectionThrottling,

        EndpointTerminated,

        InvalidSessionState,

        MediaFailure,

        SessionRetrying,

        SessionTerminated,

        /// <summary>
        /// The session ended after a 200 response.
        /// </summary>
        SessionTerminatedAfter200Response,

        /// <summary>
        /// The cause could not be found.
        /// </summary>
        Unknown
    }
}
