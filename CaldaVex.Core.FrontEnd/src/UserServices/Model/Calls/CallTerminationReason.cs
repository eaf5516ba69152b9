namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
    /// <summary>
    /// Describes the reasons for a <see cref="CallModel">'s termination.
    /// </summary>
    public enum CallTerminationReason
    {
        /// <summary>
        /// The call ended at the local client.
        /// </summary>
        EndedLocal = 0,

        /// <summary>
        /// The call was ended remotely.
        /// </summary>
        EndedRemote = 1,

        /// <summary>
        /// The remote user is unavailable to accept the call.
        /// </summary>
        RemoteUnavailable = 2,

        /// <summary>
        /// The call ended in error.
        /// </summary>
        CallError = 3,

        /// <summary>
        /// The remote client declined the call.
        /// </summary>
        DeclinedRemotely = 4,

        /// <summary>
        /// There was a problem with the client's local media devices.
        /// </summary>
        LocalMediaFailure = 5
    }
}
