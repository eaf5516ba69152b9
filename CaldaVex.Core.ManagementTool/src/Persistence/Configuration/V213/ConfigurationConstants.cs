/*
 * Supplies the "2.13" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213
{
    internal static class ConfigurationConstants
    {
        public const string Version = "2.13";

        public const string StagingConfigFileName = "staging.config";
    }
}
