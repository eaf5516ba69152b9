/*
 * Supplies the "3.11" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311
{
    internal static class ConfigurationConstants
    {
        public const string Version = "3.11";

        public const string StagingConfigFileName = "staging.config";
    }
}
