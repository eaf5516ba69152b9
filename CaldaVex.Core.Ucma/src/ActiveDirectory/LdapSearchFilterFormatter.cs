using System;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// Formats user search criteria as an LDAP filter over SIP-enabled user accounts. Every search
    /// term is escaped before it is written into the filter, and each term is matched as a prefix.
    /// </summary>
    internal sealed class LdapSearchFilterFormatter : ILdapSearchFilterFormatter
    {
        /// <summary>
        /// Only enabled SIP accounts are found, as only they can be chatted with.
        /// </summary>
        private const string SipEnabledUserFilter = "(" + ActiveDirectoryConstants.SipAddressAttributeName + "=*)(" + ActiveDirectoryConstants.SipEnabledAttributeName + "=TRUE)";

        public string FormatUserSearchFilter(IUserSearchCriteria userSearchCriteria)
        {
            AssertionHelper.NotNull(userSearchCriteria, nameof(userSearchCriteria));

            // A single term may be any part of a name, the email address or the SIP address.
            var anyTermUserSearchCriteria = userSearchCriteria as AnyTermUserSearchCriteria;
            if (anyTermUserSearchCriteria != null)
            {
                var term = LdapSearchFilterTemplateUtilities.EscapeSpecialCharacters(anyTermUserSearchCriteria.SearchTerm);

                return $"(&{SipEnabledUserFilter}(|(displayName={term}*)(givenName={term}*)(sn={term}*)(mail={term}*)({ActiveDirectoryConstants.SipAddressAttributeName}=sip:{term}*)))";
            }

            // Several terms are a first name plus a last name, or the start of the display name.
            var fullNameUserSearchCriteria = userSearchCriteria as FullNameUserSearchCriteria;
            if (fullNameUserSearchCriteria != null)
            {
                var firstName = LdapSearchFilterTemplateUtilities.EscapeSpecialCharacters(fullNameUserSearchCriteria.FirstName);
                var lastName = LdapSearchFilterTemplateUtilities.EscapeSpecialCharacters(fullNameUserSearchCriteria.LastName);
                var fullName = LdapSearchFilterTemplateUtilities.EscapeSpecialCharacters(fullNameUserSearchCriteria.FullName);

                return $"(&{SipEnabledUserFilter}(|(&(givenName={firstName}*)(sn={lastName}*))(displayName={fullName}*)))";
            }

            throw new ArgumentException($"Cannot format an LDAP search filter for user search criteria '{userSearchCriteria}' as the criteria type '{userSearchCriteria.GetType()}' is not supported.", nameof(userSearchCriteria));
        }
    }
}
