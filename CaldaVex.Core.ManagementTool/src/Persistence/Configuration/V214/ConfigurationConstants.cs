/*
 * Supplies the "2.14" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214
{
    internal static class ConfigurationConstants
    {
        public const string Version = "2.14";

        public const string StagingConfigFileName = "staging.config";
    }
}
