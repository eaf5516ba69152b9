/*
 * Names the 18.8 staging file and version, and reads the file's version string and its settings by
 * key.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188
{
	internal static class ConfigurationConstants
	{
		public const string Version = "18.8";
		public const string StagingConfigFileName = "staging.config";
	}

	internal interface IStagingConfigFileReader
	{
		string GetVersion();

		string GetSettingValue(string key);
	}
}
