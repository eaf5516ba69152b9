/*
 * Names the 17.1 staging file and version, and reads the file's version string and its settings by
 * key.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171
{
	internal static class ConfigurationConstants
	{
		public const string Version = "17.1";
		public const string StagingConfigFileName = "staging.config";
	}

	internal interface IStagingConfigFileReader
	{
		string GetVersion();

		string GetSettingValue(string key);
	}
}
