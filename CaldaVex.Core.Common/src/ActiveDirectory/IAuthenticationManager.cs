using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Checks Windows account credentials against Active Directory.
    /// </summary>
    public interface IAuthenticationManager : IDisposable
    {
        /// <summary>
        /// Checks the credentials of the account with the given domain and account name.
        /// </summary>
        /// <param name="domainName">The domain of the account.</param>
        /// <param name="accountName">The account name.</param>
        /// <param name="password">The password.</param>
        /// <returns>A task that completes with <c>true</c> if the credentials are valid; otherwise, <c>false</c>.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the credentials cannot be checked.</exception>
        Task<bool> ValidateCredentialsAsync(string domainName, string accountName, string password);

        /// <summary>
        /// Checks the credentials of the account with the given user principal name.
        /// </summary>
        /// <param name="userPrincipalName">The user principal name of the account.</param>
        /// <param name="password">The password.</param>
        /// <returns>A task that completes with <c>true</c> if the credentials are valid; otherwise, <c>false</c>.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the credentials cannot be checked.</exception>
        Task<bool> ValidateCredentialsAsync(string userPrincipalName, string password);
    }
}
