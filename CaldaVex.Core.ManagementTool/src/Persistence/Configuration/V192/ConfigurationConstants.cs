/*
 * Supplies the "19.2" version string and the staging config file name as compile-time constants.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192
{
    internal static class ConfigurationConstants
    {
        public const string Version = "19.2";

        public const string StagingConfigFileName = "staging.config";
    }
}
