/*
 * Declares a check of whether add-in rewrite rules are available for a configuration.
 */
namespace CaldaVex.Core.Host.Data.Configuration.AddIns
{
	public interface IAddInsConfigurationPolicy
	{
		bool AreAddInRewriteRulesAvailable(IReadOnlyAddInsConfiguration configuration);
	}
}
