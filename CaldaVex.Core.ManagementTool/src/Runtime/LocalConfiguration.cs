/*
 * Holds the settings that the management tool reads at startup. Every member is nullable because
 * the reader stores null for missing or empty values and leaves it to the validation rules to
 * reject them.
 */
namespace CaldaVex.Core.ManagementTool.Runtime;

using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Host.Data.Configuration;

internal sealed class LocalConfiguration
{
    public string? HostServiceInstallationDirectoryPath { get; set; }

    public string? HostServiceExecutablePath { get; set; }

    public string? HostWindowsServiceName { get; set; }

    public string? ProductName { get; set; }

    public string? ApplicationIdentifier { get; set; }

    public IEnumerable<ModuleIdentifier>? EnabledModules { get; set; }

    public override string ToString()
    {
        string enabledModulesString = this.EnabledModules == null ? "<empty>" : string.Join(",", this.EnabledModules);

        return
            $"[LocalConfiguration: HostInstallationDirectory='{this.HostServiceInstallationDirectoryPath ?? "<none>"}', HostExecutablePath='{this.HostServiceExecutablePath ?? "<none>"}', HostWindowsServiceName='{this.HostWindowsServiceName ?? "<none>"}', ProductName='{this.ProductName ?? "<none>"}', EnabledModules='{enabledModulesString}', ApplicationIdentifier='{this.ApplicationIdentifier ?? "<none>"}']";
    }
}
