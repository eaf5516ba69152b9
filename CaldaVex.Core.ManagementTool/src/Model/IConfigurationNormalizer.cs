/*
 * Adjusts a configuration bundle in place; nothing is returned.
 */
namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IConfigurationNormalizer
	{
		void NormalizeConfiguration( ConfigurationBundle configuration );
	}
}
