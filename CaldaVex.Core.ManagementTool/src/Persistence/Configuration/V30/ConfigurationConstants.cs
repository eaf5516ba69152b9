/*
 * Supplies the "3.0" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30
{
    internal static class ConfigurationConstants
    {
        public const string Version = "3.0";

        public const string StagingConfigFileName = "staging.config";
    }
}
