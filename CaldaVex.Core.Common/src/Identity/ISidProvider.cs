using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Resolves Windows accounts to their security identifiers.
    /// </summary>
    public interface ISidProvider
    {
        /// <summary>
        /// Gets the security identifier of the account with the given user principal name.
        /// </summary>
        /// <param name="userPrincipalName">The user principal name.</param>
        /// <returns>A task that completes with the security identifier in its string form (S-1-...).</returns>
        /// <exception cref="WindowsAccountResolutionException">Thrown when the account cannot be resolved.</exception>
        Task<string> GetSidAsync(string userPrincipalName);

        /// <summary>
        /// Gets the security identifier of the account with the given domain and account name.
        /// </summary>
        /// <param name="domainName">The domain name.</param>
        /// <param name="accountName">The account name.</param>
        /// <returns>A task that completes with the security identifier in its string form (S-1-...).</returns>
        /// <exception cref="WindowsAccountResolutionException">Thrown when the account cannot be resolved.</exception>
        Task<string> GetSidAsync(string domainName, string accountName);
    }
}
