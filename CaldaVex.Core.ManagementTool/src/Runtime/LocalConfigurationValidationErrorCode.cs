/*
 * Error codes for local configuration checks, one for each required value left unspecified,
 * numbered implicitly so that HostInstallationDirectoryPathNotSpecified is 0.
 */
namespace CaldaVex.Core.ManagementTool.Runtime
{
    internal enum LocalConfigurationValidationErrorCode
    {
        HostInstallationDirectoryPathNotSpecified,
        HostExecutablePathNotSpecified,
        HostWindowsServiceNameNotSpecified,
        ProductNameNotSpecified,
        EnabledModulesNotSpecified,
        ApplicationIdentifierNotSpecified,
    }
}
