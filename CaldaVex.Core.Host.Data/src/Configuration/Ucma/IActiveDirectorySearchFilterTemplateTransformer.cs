/*
 * Declares two rewrites of a search filter template: adding a group restriction by distinguished
 * name, and matching any SIP-enabled object.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public interface IActiveDirectorySearchFilterTemplateTransformer
  {
	  string AugmentSearchFilterTemplateWithGroupMembershipRestrictionClause(string searchFilterTemplate, string restrictedGroupDistinguishedName);

	  string GetSearchFilterToMatchAnySipEnabledObject(string searchFilterTemplate);
  }
}
