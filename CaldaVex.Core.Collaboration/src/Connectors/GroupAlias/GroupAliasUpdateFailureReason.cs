namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines possible reasons for a group alias update failure.
    /// </summary>
    public enum GroupAliasUpdateFailureReason
    {
        /// <summary>
        ///     The alias is already in use.
        /// </summary>
        AliasAlreadyInUse = 0,

        /// <summary>
        ///     The alias is already set.
        /// </summary>
        AliasAlreadySet = 1,

        /// <summary>
        ///     The user was not found.
        /// </summary>
        UserNotFound = 2,

        /// <summary>
        ///     Infrastructure error.
        /// </summary>
        Infrastructure = 3,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown = 4
    }
}
