/*
 * Builds a LocalConfiguration from key/value settings supplied by the injected provider. Each
 * empty setting is turned into null so the validation rules treat it as not supplied. The host
 * executable path is not read from settings; it is derived from the installation directory. Module
 * names are parsed from a comma-separated value through a case-insensitive map, and unknown names
 * are logged and dropped.
 */
namespace CaldaVex.Core.ManagementTool.Runtime;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;

internal sealed class LocalConfigurationReader
{
    /// <summary>
    /// StringComparer.OrdinalIgnoreCase makes "MobileChat" and "mobilechat" map to the same
    /// identifier.
    /// </summary>
    private static readonly IDictionary<string, ModuleIdentifier> ConfigurationValueToModuleIdentifier =
        new Dictionary<string, ModuleIdentifier>(StringComparer.OrdinalIgnoreCase)
        {
            { "mobilechat", ModuleIdentifier.MobileChat },
            { "privateapi", ModuleIdentifier.PrivateApi },
            { "foundationapi", ModuleIdentifier.FoundationApi }
        };

    private const string HostExecutableName = "CaldaVex.Core.Host.exe";

    private const string HostWindowsServiceNameAppSettingsKey = "host.servicename";
    private const string HostDirectoryPathAppSettingsKey = "host.foldername";

    private const string ProductNameAppSettingsKey = "managementtool.productname";
    private const string ModulesAppSettingsKey = "managementtool.modules";
    private const string ApplicationIdentifierAppSettingsKey = "managementtool.applicationidentifier";

    private readonly IKeyValueConfigurationProvider keyValueConfigurationProvider;

    public LocalConfigurationReader(IKeyValueConfigurationProvider keyValueConfigurationProvider)
    {
        AssertionHelper.NotNull(keyValueConfigurationProvider, nameof(keyValueConfigurationProvider));

        this.keyValueConfigurationProvider = keyValueConfigurationProvider;
    }

    public LocalConfiguration GetLocalConfiguration()
    {
        // Each setting below is read through the indexer twice: once for the emptiness test and
        // once for the stored value.
        var configurationValues = this.keyValueConfigurationProvider.GetConfiguration();

        // An empty string becomes null, so the validation rules see one "not supplied" state.
        string? hostServiceInstallationDirectoryPath = string.IsNullOrEmpty(configurationValues[HostDirectoryPathAppSettingsKey]) ? null : configurationValues[HostDirectoryPathAppSettingsKey];

        // Derived from the directory, e.g. "C:\Host" gives "C:\Host\CaldaVex.Core.Host.exe"; with
        // no directory it stays null and both path rules fail.
        string? hostServiceExecutablePath =
            (hostServiceInstallationDirectoryPath is null) ?
            null :
            Path.Combine(hostServiceInstallationDirectoryPath, HostExecutableName);

        string? hostWindowsServiceName = string.IsNullOrEmpty(configurationValues[HostWindowsServiceNameAppSettingsKey]) ? null : configurationValues[HostWindowsServiceNameAppSettingsKey];
        string? productName = string.IsNullOrEmpty(configurationValues[ProductNameAppSettingsKey]) ? null : configurationValues[ProductNameAppSettingsKey];

        // Entries are split on commas without trimming, so "mobilechat, privateapi" gives "
        // privateapi", which has no mapping and is dropped. Duplicates are kept:
        // "mobilechat,MobileChat" yields MobileChat twice. When no entry maps, the result is an
        // empty list, not null.
        var entitlementsModules =
            string.IsNullOrEmpty(configurationValues[ModulesAppSettingsKey]) ?
                null :
                configurationValues[ModulesAppSettingsKey].Split(',').
                    Select(ConvertModuleToModuleIdentifier).
                        Where(f => f.HasValue).
                            Select(f => f.GetValueOrDefault()).ToList();

        string? applicationIdentifier = string.IsNullOrEmpty(configurationValues[ApplicationIdentifierAppSettingsKey]) ? null : configurationValues[ApplicationIdentifierAppSettingsKey];

        var localConfiguration =
            new LocalConfiguration
            {
                ApplicationIdentifier = applicationIdentifier,
                EnabledModules = entitlementsModules,
                HostServiceExecutablePath = hostServiceExecutablePath,
                HostServiceInstallationDirectoryPath = hostServiceInstallationDirectoryPath,
                HostWindowsServiceName = hostWindowsServiceName,
                ProductName = productName
            };

        return localConfiguration;
    }

    /// <summary>
    /// Returns null for a name with no mapping. The caller's Where/Select pair then removes these
    /// nulls and unwraps the remaining values.
    /// </summary>
    private static ModuleIdentifier? ConvertModuleToModuleIdentifier(string module)
    {
        AssertionHelper.NotNull(module, nameof(module));

        if (ConfigurationValueToModuleIdentifier.ContainsKey(module))
        {
            return ConfigurationValueToModuleIdentifier[module];
        }

        Common.Logging.Logger.Verbose("Ignoring configured module value '{0}' as no mapping to a feature is known.", module);

        return default(ModuleIdentifier?);
    }
}
