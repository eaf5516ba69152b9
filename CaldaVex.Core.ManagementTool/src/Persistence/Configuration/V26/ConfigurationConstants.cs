/*
 * Supplies the "2.6" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26
{
    internal static class ConfigurationConstants
    {
        public const string Version = "2.6";

        public const string StagingConfigFileName = "staging.config";
    }
}
