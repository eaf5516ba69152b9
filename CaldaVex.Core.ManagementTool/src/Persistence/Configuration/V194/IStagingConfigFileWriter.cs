/*
 * A writer contract for the staging config. It sets single settings, the version string and a
 * dictionary of advanced properties, and is saved with the inherited SaveTo.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface IStagingConfigFileWriter : IConfigFileWriter
    {
        void SetSettingValue(string key, string value);

        void SetVersion(string version);

        void WriteAdvancedConfiguration(IDictionary<string, string> customProperties);
    }
}
