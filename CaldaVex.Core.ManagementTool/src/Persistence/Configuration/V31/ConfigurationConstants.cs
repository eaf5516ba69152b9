/*
 * Supplies the "3.1" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31
{
    internal static class ConfigurationConstants
    {
        public const string Version = "3.1";

        public const string StagingConfigFileName = "staging.config";
    }
}
