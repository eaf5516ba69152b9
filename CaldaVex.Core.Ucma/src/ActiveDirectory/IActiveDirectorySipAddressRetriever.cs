using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// Defines the ability to retrieve SIP addresses for users stored in an Active Directory server.
    /// </summary>
    public interface IActiveDirectorySipAddressRetriever
    {
        /// <summary>
        /// Gets the SIP address for the user within Active Directory matching the given email address.
        /// </summary>
        /// <param name="searchTerm">A value used to find a matching SIP address.</param>
        /// <returns>A task containing the SIP address as queried from Active Directory.</returns>
        /// <remarks>
        /// Retrieves the directory entry matching the <paramref name="searchTerm"/> first by checking against the proxy addresses
        /// for SMTP email addresses, then against the email address and finally the SIP address alone.
        /// </remarks>
        /// <exception cref="MetadataSearchException">
        /// Thrown when:
        /// <list type="number">
        /// <item>
        /// <term>
        /// The <paramref name="searchTerm"/> cannot be found in Active Directory.
        /// </term>
        /// </item>
        /// <item>
        /// <term>
        /// The account matching the <paramref name="searchTerm"/> has no SIP address.
        /// </term>
        /// </item>
        /// <item>
        /// <term>
        /// The account matching the <paramref name="searchTerm"/> does not have SIP capability, <see cref="ActiveDirectoryConstants.SipAddressAttributeName"/>.
        /// </term>
        /// </item>
        /// <item>
        /// <term>
        /// The connection to Active Directory could not be established.
        /// </term>
        /// </item>
        /// </list>
        /// </exception>
        System.Threading.Tasks.Task<string> GetSipAddressAsync( string searchTerm );
    }
}
