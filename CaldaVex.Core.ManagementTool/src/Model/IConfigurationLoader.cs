/*
 * Loads the configuration asynchronously and produces a ConfigurationLoadResult.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IConfigurationLoader
	{
		Task<ConfigurationLoadResult> LoadConfigurationAsync();
	}
}
