/*
 * A contract for editing an application config file. It sets connection strings, app settings, the
 * version and the default proxy. The results are written out through the SaveTo method inherited
 * from the base writer contract.
 */
using System.Collections.Generic;

using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface IAppConfigFileWriter : IConfigFileWriter
    {
        void SetConnectionStringSettingValue(string name, string connectionString);

        void SetSettingValue(string key, string value);

        void SetVersion(string version);

        void SetDefaultProxySettings(bool isHttpProxyEnabled, bool useSystemDefaultProxy, string proxyAddress, IEnumerable<string> proxyBypassList);

        void SetOrAddSettingValue(string key, string value);
    }
}
