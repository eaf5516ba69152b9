using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// A user name given as a user principal name (logonname@domain).
    /// </summary>
    public sealed class ParsedUpn : BaseParsedWindowsUserName
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParsedUpn"/> class.
        /// </summary>
        /// <param name="rawUserName">The user principal name as it was given.</param>
        /// <param name="logOnName">The part before the @.</param>
        /// <param name="domainName">The part after the @.</param>
        public ParsedUpn(string rawUserName, string logOnName, string domainName)
            : base(rawUserName, domainName)
        {
            AssertionHelper.NotNullOrEmpty(logOnName, nameof(logOnName));

            LogOnName = logOnName;
        }

        /// <summary>
        /// Gets the part before the @.
        /// </summary>
        public string LogOnName { get; }

        public override string ToString()
        {
            return string.Format("[Parsed UPN: Log On Name='{0}', Domain Name='{1}']", LogOnName, DomainName);
        }
    }
}
