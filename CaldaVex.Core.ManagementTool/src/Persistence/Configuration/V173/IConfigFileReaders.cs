/*
 * Names the 17.3 staging file and version, reads the file's version and its settings by key, and
 * lists the supported modality values.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173
{
	internal static class ConfigurationConstants
	{
		public const string Version = "17.3";
		public const string StagingConfigFileName = "staging.config";
	}

	internal enum SupportedModalitiesIdentifier
	{
		InstantMessaging,
		GroupChat
	}

	internal interface IStagingConfigFileReader
	{
		string GetVersion();

		string GetSettingValue(string key);
	}
}
