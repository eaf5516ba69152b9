/*
 * Supplies the "3.6" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36
{
    internal static class ConfigurationConstants
    {
        public const string Version = "3.6";

        public const string StagingConfigFileName = "staging.config";
    }
}
