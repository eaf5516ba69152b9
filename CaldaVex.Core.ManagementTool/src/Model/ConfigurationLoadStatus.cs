/*
 * Records how a configuration was obtained: current, upgraded or defaulted.
 */
namespace CaldaVex.Core.ManagementTool.Model
{
	internal enum ConfigurationLoadStatus
	{
		LoadedFromCurrentVersion,

		UpgradedFromPreviousVersion,

		Defaulted
	}
}
