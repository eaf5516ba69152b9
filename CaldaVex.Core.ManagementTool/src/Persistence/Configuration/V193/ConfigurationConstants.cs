/*
 * Supplies the "19.3" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193
{
    internal static class ConfigurationConstants
    {
        public const string Version = "19.3";

        public const string StagingConfigFileName = "staging.config";
    }
}
