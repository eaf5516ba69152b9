using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Resolves security identifiers from the <c>objectSid</c> attribute of the accounts' Active Directory entries,
    /// found by user principal name or, for a domain and account name, by <c>sAMAccountName</c> in the searcher's
    /// naming context.
    /// </summary>
    public sealed class ActiveDirectorySidProvider : ISidProvider
    {
        private const string SidAttributeName = "objectSid";

        private readonly IActiveDirectorySearcher activeDirectorySearcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectorySidProvider"/> class.
        /// </summary>
        /// <param name="activeDirectorySearcher">Searches the accounts' entries.</param>
        public ActiveDirectorySidProvider(IActiveDirectorySearcher activeDirectorySearcher)
        {
            AssertionHelper.NotNull(activeDirectorySearcher, nameof(activeDirectorySearcher));

            this.activeDirectorySearcher = activeDirectorySearcher;
        }

        /// <inheritdoc />
        public Task<string> GetSidAsync(string userPrincipalName)
        {
            AssertionHelper.NotNullOrEmpty(userPrincipalName, nameof(userPrincipalName));

            return SearchSidAsync(userPrincipalName, "(userPrincipalName=" + userPrincipalName.EscapeSpecialCharacters() + ")");
        }

        /// <inheritdoc />
        public Task<string> GetSidAsync(string domainName, string accountName)
        {
            AssertionHelper.NotNullOrEmpty(domainName, nameof(domainName));
            AssertionHelper.NotNullOrEmpty(accountName, nameof(accountName));

            return SearchSidAsync(domainName + "\\" + accountName, "(sAMAccountName=" + accountName.EscapeSpecialCharacters() + ")");
        }

        public override string ToString()
        {
            return string.Format("[Active Directory SID Provider: Searcher='{0}']", this.activeDirectorySearcher);
        }

        /// <summary>
        /// Reads the SID of the entry the filter finds; a directory sends it in binary form, a server without the
        /// Active Directory schema may send its string form (S-1-...).
        /// </summary>
        private async Task<string> SearchSidAsync(string userName, string searchFilter)
        {
            ActiveDirectorySearchResponse response = await this.activeDirectorySearcher.SearchAsync(searchFilter, new[] { SidAttributeName }).ConfigureAwait(false);
            ActiveDirectorySearchProperty property = null;
            byte[] value = response.Results.FirstOrDefault()?.Properties.TryGetValue(SidAttributeName, out property) == true ? property.RawValues.FirstOrDefault() : null;

            if (value == null || value.Length == 0)
            {
                throw new WindowsAccountResolutionException(string.Format("Cannot resolve a Windows account for user name '{0}' as no such account exists.", userName), WindowsAccountResolutionFailureReason.AccountDoesNotExist);
            }

            SecurityIdentifier securityIdentifier = value[0] == 1 ? new SecurityIdentifier(value, 0) : new SecurityIdentifier(Encoding.UTF8.GetString(value));

            Logger.Verbose("Resolved Windows account '{0}' to security identifier '{1}'.", userName, securityIdentifier);

            return securityIdentifier.Value;
        }
    }
}
