/*
 * Supplies the "3.10" version string and the staging file name. As text it differs from "3.1",
 * although both read as the same decimal.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310
{
    internal static class ConfigurationConstants
    {
        public const string Version = "3.10";

        public const string StagingConfigFileName = "staging.config";
    }
}
