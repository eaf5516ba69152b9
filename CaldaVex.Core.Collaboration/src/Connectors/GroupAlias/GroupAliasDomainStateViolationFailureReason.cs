namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines possible reasons for a group alias domain state violation.
    /// </summary>
    public enum GroupAliasDomainStateViolationFailureReason
    {
        /// <summary>
        ///     The alias is already in use.
        /// </summary>
        AliasAlreadyInUse = 0,

        /// <summary>
        ///     The alias is already set.
        /// </summary>
        AliasAlreadySet = 1
    }
}
