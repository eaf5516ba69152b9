/*
 * Names the 16.4 staging file and version, and reads the file's version string and its settings by
 * key.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164
{
	internal static class ConfigurationConstants
	{
		public const string Version = "16.4";
		public const string StagingConfigFileName = "staging.config";
	}

	internal interface IStagingConfigFileReader
	{
		string GetVersion();

		string GetSettingValue(string key);
	}
}
