namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Answers questions about the domains and forests of the Active Directory this machine belongs to.
    /// </summary>
    public interface IActiveDirectoryTopologyProvider
    {
        /// <summary>
        /// Gets the NetBIOS name of the domain with the given (NetBIOS or DNS) name.
        /// </summary>
        /// <param name="domainName">The domain name.</param>
        /// <returns>The NetBIOS name of the domain.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the domain cannot be resolved.</exception>
        string GetDomainNetBiosName(string domainName);

        /// <summary>
        /// Determines whether the domain part of a user principal name belongs to the local forest.
        /// </summary>
        /// <param name="upnDomainName">The domain part of the user principal name.</param>
        /// <returns><c>true</c> if the local forest has the domain or the UPN suffix; otherwise, <c>false</c>.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the forest cannot be read.</exception>
        bool IsUpnDomainMemberOfLocalForest(string upnDomainName);
    }
}
