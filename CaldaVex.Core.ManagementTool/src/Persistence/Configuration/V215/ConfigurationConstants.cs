/*
 * Supplies the "2.15" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    internal static class ConfigurationConstants
    {
        public const string Version = "2.15";

        public const string StagingConfigFileName = "staging.config";
    }
}
