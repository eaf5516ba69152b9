/*
 * Holds LDAP filter text for string.Format, where {0} takes the value to look up and {1} a group
 * distinguished name in a memberOf clause, plus filters for SIP-enabled people and the SIP address
 * attribute name. PlaceholderClauseRegex matches only innermost parenthesized clauses holding {0}:
 * in (&(objectCategory=person)(objectSid={0})) it matches (objectSid={0}) alone, because the outer
 * group contains nested parentheses.
 */
using System.Text.RegularExpressions;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public static class ActiveDirectoryConstants
  {
	  public const string DefaultSearchFilterTemplate = "(|(&(objectCategory=person)(msRTCSIP-OriginatorSID={0}))(&(objectCategory=person)(objectSid={0}))(&(objectCategory=person)(msRTCSIP-PrimaryUserAddress={0})))";

	  public const string DefaultSearchFilterTemplateWithGroupMembershipRestrictionTemplate = "(|(&(objectCategory=person)(msRTCSIP-OriginatorSID={0})(memberOf:1.2.840.113556.1.4.1941:={1}))(&(objectCategory=person)(objectSid={0})(memberOf:1.2.840.113556.1.4.1941:={1}))(&(objectCategory=person)(msRTCSIP-PrimaryUserAddress={0})(memberOf:1.2.840.113556.1.4.1941:={1})))";

	  /// <summary>
	  /// Wraps any filter given as {0} in an AND with the memberOf clause; {0} = (cn=a) gives
	  /// (&amp;(cn=a)(memberOf:…:={1})).
	  /// </summary>
	  public const string GroupMembershipRestrictionSearchFilterTemplate = "(&{0}(memberOf:1.2.840.113556.1.4.1941:={1}))";

	  public const string DefaultEnabledUsersSearchFilter = "(&(objectCategory=person)(msRTCSIP-UserEnabled=TRUE))";

	  public const string EnabledUserSearchFilterClause = "(msRTCSIP-UserEnabled=TRUE)";

	  public const string SipAddressPropertyName = "msRTCSIP-PrimaryUserAddress";

	  /// <summary>
	  /// Matches each filter clause that holds the {0} placeholder, such as (sAMAccountName={0}).
	  /// </summary>
	  public static readonly Regex PlaceholderClauseRegex = new Regex(@"\([^()]*\{0\}[^()]*\)", RegexOptions.Compiled);
  }
}
