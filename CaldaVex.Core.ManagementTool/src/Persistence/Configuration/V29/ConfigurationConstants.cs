/*
 * Supplies the "2.9" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29
{
    internal static class ConfigurationConstants
    {
        public const string Version = "2.9";

        public const string StagingConfigFileName = "staging.config";
    }
}
