/*
 * Supplies the "3.7" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37
{
    internal static class ConfigurationConstants
    {
        public const string Version = "3.7";

        public const string StagingConfigFileName = "staging.config";
    }
}
