/*
 * Reads staging config values by key, the stored version string, and the advanced settings as a
 * string dictionary.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface IStagingConfigFileReader
    {
        string GetSettingValue(string key);
        string GetVersion();
        IDictionary<string, string> GetAdvancedSettings();
    }
}
