using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// A Windows user name split into its parts.
    /// </summary>
    public abstract class BaseParsedWindowsUserName
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseParsedWindowsUserName"/> class.
        /// </summary>
        /// <param name="rawUserName">The user name as it was given.</param>
        /// <param name="domainName">The domain part.</param>
        protected BaseParsedWindowsUserName(string rawUserName, string domainName)
        {
            AssertionHelper.NotNullOrEmpty(rawUserName, nameof(rawUserName));
            AssertionHelper.NotNullOrEmpty(domainName, nameof(domainName));

            RawUserName = rawUserName;
            DomainName = domainName;
        }

        /// <summary>
        /// Gets the user name as it was given.
        /// </summary>
        public string RawUserName { get; }

        /// <summary>
        /// Gets the domain part.
        /// </summary>
        public string DomainName { get; }
    }
}
