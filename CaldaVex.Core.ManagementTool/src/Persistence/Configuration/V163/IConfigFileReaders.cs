/*
 * Names the 16.3 staging file and version, and reads the file's version string and its settings by
 * key.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163
{
	internal static class ConfigurationConstants
	{
		public const string Version = "16.3";
		public const string StagingConfigFileName = "staging.config";
	}

	internal interface IStagingConfigFileReader
	{
		String GetVersion();
		String GetSettingValue(String key);
	}
}
