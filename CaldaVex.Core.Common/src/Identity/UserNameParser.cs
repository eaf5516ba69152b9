using System;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Parses Windows user names written as logonname@domain (a UPN), DOMAIN\account, or account alone, which is
    /// taken to be in the default domain.
    /// </summary>
    public sealed class UserNameParser : IUserNameParser
    {
        /// <summary>
        /// The characters a Windows account name must not hold (besides the separators \ and @).
        /// </summary>
        private static readonly char[] InvalidAccountNameCharacters = { '"', '/', '[', ']', ':', ';', '|', '=', ',', '+', '*', '?', '<', '>' };

        private readonly string defaultDomainName;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNameParser"/> class.
        /// </summary>
        /// <param name="defaultDomainName">The domain of user names given without one; null or empty if they are not accepted.</param>
        public UserNameParser(string defaultDomainName)
        {
            this.defaultDomainName = defaultDomainName;
        }

        /// <inheritdoc />
        public BaseParsedWindowsUserName ParseUserName(string userName)
        {
            AssertionHelper.NotNull(userName, nameof(userName));

            string[] domainAndAccount = userName.Split('\\');

            if (domainAndAccount.Length == 2)
            {
                AssertValidPart(userName, domainAndAccount[0]);
                AssertValidPart(userName, domainAndAccount[1]);

                if (domainAndAccount[1].Contains('@'))
                {
                    throw new FormatException(string.Format("The user name '{0}' is not valid as it mixes the DOMAIN\\account and UPN forms.", userName));
                }

                return new ParsedDomainNameAccountNamePair(userName, domainAndAccount[0], domainAndAccount[1]);
            }

            if (domainAndAccount.Length > 2)
            {
                throw new FormatException(string.Format("The user name '{0}' is not valid as it holds more than one domain separator.", userName));
            }

            int at = userName.LastIndexOf('@');

            if (at >= 0)
            {
                string logOnName = userName.Substring(0, at);
                string domainName = userName.Substring(at + 1);

                AssertValidPart(userName, logOnName);
                AssertValidPart(userName, domainName);

                return new ParsedUpn(userName, logOnName, domainName);
            }

            AssertValidPart(userName, userName);

            if (string.IsNullOrEmpty(this.defaultDomainName))
            {
                throw new FormatException(string.Format("The user name '{0}' is not valid as it names no domain and there is no default domain.", userName));
            }

            return new ParsedDomainNameAccountNamePair(userName, this.defaultDomainName, userName);
        }

        public override string ToString()
        {
            return string.Format("[User Name Parser: Default Domain Name='{0}']", this.defaultDomainName ?? "<none>");
        }

        private static void AssertValidPart(string userName, string part)
        {
            if (string.IsNullOrWhiteSpace(part) || part.Trim().Length != part.Length || part.IndexOfAny(InvalidAccountNameCharacters) >= 0)
            {
                throw new FormatException(string.Format("The user name '{0}' is not valid as its part '{1}' is empty or holds characters that are not allowed.", userName, part));
            }
        }
    }
}
