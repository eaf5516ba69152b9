using System;

using JetBrains.Annotations;

using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    /// <summary>
    ///     Transforms Active Directory search filter templates.
    /// </summary>
    /// <seealso cref="IActiveDirectorySearchFilterTemplateTransformer" />
    public sealed class ActiveDirectorySearchFilterTemplateTransformer : IActiveDirectorySearchFilterTemplateTransformer
    {
        /// <summary>
        /// The {0} placeholder is substituted with the searched user ID; the template matches a
        /// person by originator SID, object SID or primary user address.
        /// </summary>
        private const string DefaultSearchFilterTemplate =
            "(|(&(objectCategory=person)(msRTCSIP-OriginatorSID={0}))(&(objectCategory=person)(objectSid={0}))(&(objectCategory=person)(msRTCSIP-PrimaryUserAddress={0})))";

        /// <summary>
        ///     Given the LDAP search filter template string provided by a consumer of the module, this method augments it to
        ///     include a clause that restricts the search results to users that are members of the specific group provided.
        /// </summary>
        /// <param name="searchFilterTemplate">
        ///     <para>The LDAP search filter template to augment with the restriction search clause.</para>
        ///     <para>
        ///         The placeholder in this string will be replaced with the user ID to search for. Any curly braces in this
        ///         string, other than the placeholder, must be escaped as two curly braces.
        ///     </para>
        /// </param>
        /// <param name="restrictedGroupDistinguishedName"> The LDAP distinguished name of the group that search results must be a member of. </param>
        /// <returns>
        ///     The resultant search filter string.
        /// </returns>
        public string AugmentSearchFilterTemplateWithGroupMembershipRestrictionClause(string searchFilterTemplate, string restrictedGroupDistinguishedName)
        {
            // Both arguments must be non-empty before the template is validated and the group name
            // is escaped.
            AssertionHelper.NotNullOrEmpty(searchFilterTemplate, nameof(searchFilterTemplate));
            AssertionHelper.NotNullOrEmpty(restrictedGroupDistinguishedName, nameof(restrictedGroupDistinguishedName));

            AssertValidSearchFilterTemplate(searchFilterTemplate);

            // Escapes the group DN so that its special characters cannot end or alter the memberOf
            // clause.
            string escapedRestrictedGroupDistinguishedName = LdapSearchFilterTemplateUtilities.EscapeSpecialCharactersInDistinguishedName(restrictedGroupDistinguishedName);

            // The default template is matched case-insensitively here but case-sensitively in
            // GetSearchFilterToMatchAnySipEnabledObject, so a template differing only in case is
            // handled differently by the two methods.
            if (searchFilterTemplate.Equals(DefaultSearchFilterTemplate, StringComparison.OrdinalIgnoreCase))
            {
                // For the default template, the group clause is placed inside each of the three
                // alternatives. "{0}" is passed as the first argument so that the placeholder
                // survives this formatting and can be filled with the user ID later.
                return string.Format(
                                     "(|(&(objectCategory=person)(msRTCSIP-OriginatorSID={0})(memberOf:1.2.840.113556.1.4.1941:={1}))"
                                     + "(&(objectCategory=person)(objectSid={0})(memberOf:1.2.840.113556.1.4.1941:={1}))"
                                     + "(&(objectCategory=person)(msRTCSIP-PrimaryUserAddress={0})(memberOf:1.2.840.113556.1.4.1941:={1})))",
                                     "{0}",
                                     escapedRestrictedGroupDistinguishedName
                                    );
            }

            // Custom templates are wrapped whole as (&template(memberOf...)). The template's own
            // escaped braces are reduced by this Format call, so any doubled braces it contains
            // become single braces in the result.
            return string.Format("(&{0}(memberOf:1.2.840.113556.1.4.1941:={1}))", searchFilterTemplate, escapedRestrictedGroupDistinguishedName);
        }

        /// <summary>
        ///     Given the LDAP search filter template string provided by a consumer of the module, this method produces a search
        ///     filter that will match any SIP enabled object.
        /// </summary>
        /// <param name="searchFilterTemplate">
        ///     The LDAP search filter template. Any curly braces in this string, other than the
        ///     placeholder, must be escaped as two curly braces.
        /// </param>
        /// <returns> The resultant search filter string. </returns>
        [NotNull]
        public string GetSearchFilterToMatchAnySipEnabledObject([NotNull] string searchFilterTemplate)
        {
            AssertionHelper.NotNullOrEmpty(searchFilterTemplate, nameof(searchFilterTemplate));

            AssertValidSearchFilterTemplate(searchFilterTemplate);

            // The exact default template maps to a fixed filter that matches every SIP-enabled
            // person rather than a single user.
            if (searchFilterTemplate.Equals(DefaultSearchFilterTemplate, StringComparison.Ordinal))
                return "(&(objectCategory=person)(msRTCSIP-UserEnabled=TRUE))";

            // For other templates, each placeholder clause found by the shared regex is replaced
            // with the SIP-enabled test, so the filter no longer depends on a user ID.
            return ActiveDirectoryConstants.PlaceholderClauseRegex.Replace(searchFilterTemplate, "(msRTCSIP-UserEnabled=TRUE)");
        }

        [AssertionMethod]
        private static void AssertValidSearchFilterTemplate([NotNull] string searchFilterTemplate)
        {
            AssertionHelper.NotNullOrEmpty(searchFilterTemplate, nameof(searchFilterTemplate));

            // Throws ArgumentException containing the rejected template, so callers receive the
            // offending text in the message.
            if (!LdapSearchFilterTemplateUtilities.IsValidSearchFilterTemplate(searchFilterTemplate))
                throw new ArgumentException("The given search filter template '" + searchFilterTemplate + "' is not a valid LDAP search filter template.");
        }
    }
}
