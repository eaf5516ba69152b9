namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
    /// <summary>
    /// Describes the various states of a <see cref="CallModel"/>.
    /// </summary>
    public enum CallModelState
    {
        /// <summary>
        /// The call model has not been set to incoming or outgoing.
        /// </summary>
        Initial,

        /// <summary>
        /// The call model is for an incoming call.
        /// </summary>
        Incoming,

        /// <summary>
        /// The call model is for an outgoing call.
        /// </summary>
        Outgoing,

        /// <summary>
        /// The call is active.
        /// </summary>
        Active,

        /// <summary>
        /// The call model has been terminated.
        /// </summary>
        Terminated,

        /// <summary>
        /// The call model has been disposed.
        /// </summary>
        Disposed
    }
}
