namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls
{
    /// <summary>
    /// Specifies the various states of the active, most-imminent call.
    /// </summary>
    public enum CallState
    {
        /// <summary>
        /// Reports that there is no most-eligible call.
        /// </summary>
        Initial,

        /// <summary> 
        /// Represents an active incoming audio call. 
        /// </summary>
        Incoming,

        /// <summary>
        /// Represents an active outgoing call.
        /// </summary>
        Outgoing,

        /// <summary>
        /// Represents an established media session.
        /// </summary>
        Active,

        /// <summary>
        /// Represents a call that is over, and this object is just around for
        /// informational purposes.
        /// </summary>
        Terminated,
    }
}
