/*
 * Lists the errors for the group aliases database connection string.
 */
namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
	public enum GroupAliasesValidationErrorCode
	{
		GroupAliasesDatabaseConnectionStringNotSpecified,
		GroupAliasesDatabaseConnectionStringInvalid
	}
}
