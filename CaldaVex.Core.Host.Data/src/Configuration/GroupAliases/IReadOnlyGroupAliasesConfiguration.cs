/*
 * Declares group alias settings: an enable switch plus the inherited connection string.
 */
namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
	public interface IReadOnlyGroupAliasesConfiguration : IDatabaseConnectionConfiguration
	{
		bool AreGroupAliasesEnabled { get; }
	}
}
