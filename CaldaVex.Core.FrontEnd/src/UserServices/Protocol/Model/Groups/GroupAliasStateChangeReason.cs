namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
    /// <summary>
    /// Specifies reasons for a change in group alias state.
    /// </summary>
    public enum GroupAliasStateChangeReason
    {
        /// <summary>
        /// Another alias with the same name already exists, and the user for this client does not own the alias.
        /// </summary>
        GroupAliasInUse,

        /// <summary>
        /// There was a failure in authoritative persistence, alias propagation, or another infrastructure issue
        /// that prevented the operation from completing.
        /// </summary>
        InfrastructureFailure
    }
}
