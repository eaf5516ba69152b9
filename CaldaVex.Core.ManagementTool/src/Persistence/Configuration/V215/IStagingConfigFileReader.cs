/*
 * Reads the staging config: a setting value for each key, plus the stored version string.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    internal interface IStagingConfigFileReader
    {
        string GetSettingValue(string key);
        string GetVersion();
    }
}
