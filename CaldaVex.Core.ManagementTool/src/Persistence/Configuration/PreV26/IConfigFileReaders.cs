/*
 * Defines lookups into older config files: app settings by key, certificate search criteria per
 * behavior, and log location and level as raw strings.
 */
using CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26
{
	internal interface IAppConfigFileReader
	{
		string GetAppSettingValue(string key);
	}

	internal interface IWcfBehaviorsConfigFileReader
	{
		CertificateSearchCriteria GetCertificateForBehavior(string behaviorName);
	}

	internal interface ILoggingConfigFileReader
	{
		string GetLogFileLocation();

		string GetLoggingLevel();
	}
}
