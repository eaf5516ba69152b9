/*
 * Supplies the "3.9" version string, which as ordinal text sorts after "3.10", together with the
 * staging file name.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39
{
    internal static class ConfigurationConstants
    {
        public const string Version = "3.9";

        public const string StagingConfigFileName = "staging.config";
    }
}
