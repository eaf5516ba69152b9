namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// Turns search criteria into an LDAP filter string for DirectorySearcher.Filter. Values taken
    /// from search terms go into filter syntax.
    /// </summary>
    internal interface ILdapSearchFilterFormatter
    {
        /// <summary>
        /// Formats an LDAP search filter compatible with AD <see cref="System.DirectoryServices.DirectorySearcher"/>.Filter.
        /// </summary>
        /// <param name="userSearchCriteria">Defines the search criteria to format the filter from.</param>
        /// <returns>The formatted AD filter.</returns>
        string FormatUserSearchFilter( IUserSearchCriteria userSearchCriteria );
    }
}
