/*
 * Supplies the "2.7" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27
{
    internal static class ConfigurationConstants
    {
        public const string Version = "2.7";

        public const string StagingConfigFileName = "staging.config";
    }
}
