/*
 * Supplies the "19.4" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal static class ConfigurationConstants
    {
        public const string Version = "19.4";

        public const string StagingConfigFileName = "staging.config";
    }
}
