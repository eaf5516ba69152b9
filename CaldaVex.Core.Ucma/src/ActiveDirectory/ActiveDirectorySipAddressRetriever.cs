/*
 * Looks up a SIP address in Active Directory for a search term. The term is LDAP-escaped and put
 * into a configured filter template with string.Format. The resulting filter goes to an injected
 * searcher, which reads one string property. The whole lookup runs inside the injected operation
 * monitor, which is given the search term together with the lambda.
 */
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using System;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    public sealed class ActiveDirectorySipAddressRetriever : IActiveDirectorySipAddressRetriever
    {
        #region Construction

        /// <summary>
        /// Fails at construction rather than at lookup time. Each dependency and string is
        /// asserted, and a template the utility rejects raises ArgumentException before any field
        /// is assigned.
        /// </summary>
        public ActiveDirectorySipAddressRetriever(IActiveDirectorySearcher activeDirectorySearcher, 
            string ldapSearchFilterTemplate, 
            IOperationMonitor operationMonitor,
            string sipAddressPropertyName)
        {
            AssertionHelper.NotNull(activeDirectorySearcher, "activeDirectorySearcher");
            AssertionHelper.NotNullOrEmpty(ldapSearchFilterTemplate, "ldapSearchFilterTemplate");
            AssertionHelper.NotNull(operationMonitor, "operationMonitor");
            AssertionHelper.NotNullOrEmpty(sipAddressPropertyName, "sipAddressPropertyName");

            if (!LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate(ldapSearchFilterTemplate))
            {
                throw new ArgumentException("The given search filter template is not a valid LDAP search filter template.");
            }

            this.activeDirectorySearcher = activeDirectorySearcher;
            this.ldapSearchFilterTemplate = ldapSearchFilterTemplate;
            this.operationMonitor = operationMonitor;
            this.sipAddressPropertyName = sipAddressPropertyName;
        }

        #endregion
        
        #region IActiveDirectorySipAddressRetriever Implementation

        /// <summary>
        /// A null term is rejected by the assertion before any task exists, so that failure is
        /// synchronous rather than a faulted task.
        /// </summary>
        public Task<string> GetSipAddressAsync(string searchTerm)
        {
            AssertionHelper.NotNull(searchTerm, "searchTerm");

            return operationMonitor.ExecuteAsync(async s =>
            {
                string searchFilter;
                try
                {
                    // Escaping comes before formatting so characters in the term cannot change the
                    // filter's structure. With the template "(mail={0})", the term "a*(b)" becomes
                    // "(mail=a\2a\28b\29)".
                    searchFilter = string.Format(CultureInfo.InvariantCulture, ldapSearchFilterTemplate, EscapeLdapFilterValue(s));
                }
                catch (FormatException e)
                {
                    // An index beyond {0} or unbalanced braces makes Format throw. That is
                    // rethrown with the QueryFormat reason, and the message names the template and
                    // this retriever's ToString.
                    throw new ActiveDirectoryException(string.Format(CultureInfo.InvariantCulture, "Active Directory search filter template '{0}' for query for object using retrieval strategy '{1}' is in an invalid format.", ldapSearchFilterTemplate, this), e, ActiveDirectoryFailureReason.QueryFormat);
                }

                Logger.Verbose("Searching for object matching '{0}' using connection '{1}'.", searchFilter, activeDirectorySearcher);

                return await activeDirectorySearcher.GetStringPropertyAsync(searchFilter, sipAddressPropertyName);
            }, searchTerm);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Replaces backslash, asterisk, both parentheses and NUL with a backslash plus two hex
        /// digits. Every other character is copied unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty values pass through. GetSipAddressAsync never passes null here, so an
            // empty term just leaves the placeholder empty.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(c); break;
                }
            }

            return escaped.ToString();
        }

        #endregion

        #region Object Overrides 

        public override string ToString()
        {
            return $"[Active Directory SIP Address Retriever: Active Directory Searcher='{activeDirectorySearcher}', SIP Address Property Name='{sipAddressPropertyName}', Search Filter Template='{ldapSearchFilterTemplate}']";
        }
        
        #endregion

        #region Dependencies

        private readonly IActiveDirectorySearcher activeDirectorySearcher;
        private readonly string ldapSearchFilterTemplate;
        private readonly IOperationMonitor operationMonitor;
        private readonly string sipAddressPropertyName;

        #endregion 
    }
}
