/*
 * Central names for the directories and files the management tool works with, held as compile-time
 * constants.
 */
namespace CaldaVex.Core.ManagementTool
{
	internal static class FileSystemConstants
	{
		/// <summary>
		/// Directory names are bare relative names without path separators.
		/// </summary>
		public const string TemplateDirectory = "Templates";

		public const string ConfigDirectory = "Config";

		public const string StagingConfigFileName = "staging.config";

		public const string AppConfigTemplateFileName = "app.config";

		/// <summary>
		/// Named after the configuration file of the CaldaVex.Core.Host executable.
		/// </summary>
		public const string HostConfigFileName = "CaldaVex.Core.Host.exe.config";
		
		public const string LoggingConfigFileName = "log.config";

		public const string WcfServicesConfigFileName = "wcfservices.config";

		public const string WcfBehaviorsConfigFileName = "wcfbehaviors.config";

		public const string WcfBindingsConfigFileName = "wcfbindings.config";

		/// <summary>
		/// The last three names are XML files rather than .config files.
		/// </summary>
		public const string AgentsConfigFileName = "Agents.xml";

		public const string UsersConfigFileName = "Users.xml";

		public const string ThrottlesConfigFileName = "Throttles.xml";
        
	}
}
