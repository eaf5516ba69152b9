using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// A user name given as a domain and account name pair (DOMAIN\account), or as an account name alone in the
    /// default domain.
    /// </summary>
    public sealed class ParsedDomainNameAccountNamePair : BaseParsedWindowsUserName
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParsedDomainNameAccountNamePair"/> class.
        /// </summary>
        /// <param name="rawUserName">The user name as it was given.</param>
        /// <param name="domainName">The domain name.</param>
        /// <param name="accountName">The account name.</param>
        public ParsedDomainNameAccountNamePair(string rawUserName, string domainName, string accountName)
            : base(rawUserName, domainName)
        {
            AssertionHelper.NotNullOrEmpty(accountName, nameof(accountName));

            AccountName = accountName;
        }

        /// <summary>
        /// Gets the account name.
        /// </summary>
        public string AccountName { get; }

        public override string ToString()
        {
            return string.Format("[Parsed Domain Name Account Name Pair: Domain Name='{0}', Account Name='{1}']", DomainName, AccountName);
        }
    }
}
