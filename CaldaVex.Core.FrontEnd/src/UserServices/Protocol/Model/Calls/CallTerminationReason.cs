namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls
{
    /// <summary>
    /// Specifies the reasons that the media session would terminate.
    /// </summary>
    public enum CallTerminationReason
    {
        /// <summary>
        /// Indicates that the local user has ended the call.
        /// </summary>
        EndedLocal,

        /// <summary>
        /// Indicates that the remote user has terminated the call.
        /// </summary>
        EndedRemote,

        /// <summary>
        /// When the remote user is offline or doesn't respond to an outgoing call.
        /// </summary>
        RemoteUnavailable,

        /// <summary>
        /// When the server reports the call has terminated.
        /// </summary>
        CallError,

        /// <summary>
        /// When the remote user declines this call.
        /// </summary>
        DeclinedRemotely,

        /// <summary>
        /// Indicates that an attempt to start local media has failed.
        /// </summary>
        LocalMediaFailure
    }
}
