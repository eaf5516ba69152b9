/*
 * Reads the staging config: a setting value for each key, plus the version string stored in it.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192
{
    internal interface IStagingConfigFileReader
    {
        string GetSettingValue(string key);
        string GetVersion();
    }
}
