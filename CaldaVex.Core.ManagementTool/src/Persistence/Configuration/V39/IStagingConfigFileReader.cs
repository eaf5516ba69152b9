/*
 * Reads staging configuration setting values by key, and the file's version.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39
{
    internal interface IStagingConfigFileReader
    {
        string GetSettingValue(string key);
        string GetVersion();
    }
}
