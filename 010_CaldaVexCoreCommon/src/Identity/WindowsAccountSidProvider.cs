using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Resolves security identifiers through the account database of the machine and its domain.
    /// </summary>
    public sealed class WindowsAccountSidProvider : ISidProvider
    {
        private readonly IWindowsAccountFactory windowsAccountFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsAccountSidProvider"/> class.
        /// </summary>
        /// <param name="windowsAccountFactory">Resolves the accounts.</param>
        public WindowsAccountSidProvider(IWindowsAccountFactory windowsAccountFactory)
        {
            AssertionHelper.NotNull(windowsAccountFactory, nameof(windowsAccountFactory));

            this.windowsAccountFactory = windowsAccountFactory;
        }

        /// <inheritdoc />
        public Task<string> GetSidAsync(string userPrincipalName)
        {
            AssertionHelper.NotNullOrEmpty(userPrincipalName, nameof(userPrincipalName));

            return Task.Run(() => this.windowsAccountFactory.CreateWindowsAccount(userPrincipalName).SecurityIdentifier.Value);
        }

        /// <inheritdoc />
        public Task<string> GetSidAsync(string domainName, string accountName)
        {
            AssertionHelper.NotNullOrEmpty(domainName, nameof(domainName));
            AssertionHelper.NotNullOrEmpty(accountName, nameof(accountName));

            return Task.Run(() => this.windowsAccountFactory.CreateWindowsAccount(domainName + "\\" + accountName).SecurityIdentifier.Value);
        }

        public override string ToString()
        {
            return string.Format("[Windows Account SID Provider: Account Factory='{0}']", this.windowsAccountFactory);
        }
    }
}
