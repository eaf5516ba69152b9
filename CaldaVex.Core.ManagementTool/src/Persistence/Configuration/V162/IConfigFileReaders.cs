/*
 * Names the 16.2 staging file and version, and reads the file's version string and its settings by
 * key.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162
{
	internal static class ConfigurationConstants
	{
		public const String Version = "16.2";
		public const String StagingConfigFileName = "staging.config";
	}

	internal interface IStagingConfigFileReader
	{
		String GetVersion();
		String GetSettingValue(String key);
	}
}
