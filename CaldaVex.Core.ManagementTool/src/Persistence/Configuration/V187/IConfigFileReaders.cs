/*
 * Names the 18.7 staging file and version, reads the file's version and its settings by key, and
 * lists four supported modality values.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V187
{
	internal static class ConfigurationConstants
	{
		public const string Version = "18.7";
		public const string StagingConfigFileName = "staging.config";
	}

	internal enum SupportedModalitiesIdentifier
	{
		InstantMessaging,
		GroupChat,
		Audio,
		PrivateFileTransfer
	}

	internal interface IStagingConfigFileReader
	{
		string GetVersion();

		string GetSettingValue(string key);
	}
}
