/*
 * Turns a newly saved host configuration, and optionally the configuration it replaced, into an
 * ordered queue of management operations that prepare the machine for the host service and then
 * save the configuration. The full build first resolves the service's log-on account and the log
 * directory. It then enqueues file-system work, then security work such as URL reservations,
 * firewall rules, certificate bindings, private-key and write access, and account privileges. The
 * save operation is enqueued last. Sections for optional modules are added only when that module
 * is in the enabled set. A null old configuration is treated as first-time setup: nothing old is
 * removed and most certificate bindings are forced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
    /// <summary>
    /// An implementation of <see cref="IManagementOperationsBuilder"/> that builds a hard-coded sequence of operations known to be required for specific modules mappend to specific configuration file sections.
    /// </summary>
    internal sealed class ManagementOperationsBuilder : IManagementOperationsBuilder
    {
        /// <summary>
        /// Gates the WebClient, Mobile and Foundation API sections through Contains checks, and is
        /// handed unchanged to every SaveConfigurationOperation.
        /// </summary>
        private readonly IEnumerable<ModuleIdentifier> enabledModules;
        private readonly IConfigurationSaver configurationSaver;
        private readonly IUrlManager urlManager;
        private readonly ICertificateBindingManager certificateBindingManager;
        private readonly ICertificateManager certificateManager;
        private readonly IFirewallManager firewallManager;
        private readonly IFileUtilities fileUtilities;
        private readonly IAccountPrivilegesManager accountPrivilegesManager;
        private readonly IWindowsServiceInteropManager windowsServiceInteropManager;
        private readonly IEffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver;
        private readonly ILocalGroupMembershipManager localGroupMembershipManager;

        /// <summary>
        /// Used only to look up the log-on account of the host service, which then receives every
        /// reservation, key grant, write grant and privilege built here.
        /// </summary>
        private readonly string hostWindowsServiceName;
        /// <summary>
        /// Identifies the program that each firewall exemption added or removed by
        /// BuildFirewallExemptionOperations applies to.
        /// </summary>
        private readonly string hostServiceExecutablePath;
        /// <summary>
        /// Base for every relative path resolved here: the log file location, the preferences and
        /// cache directories, and the Config folder of the Foundation API files.
        /// </summary>
        private readonly string hostServiceInstallationDirectoryPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagementOperationsBuilder"/>. 
        /// </summary>
        /// <param name="enabledModules">The <see cref="IEnumerable{T}"/> of <see cref="ModuleIdentifier"/> for which to build the security update operations. Not <see langword="null"/>.</param>
        /// <param name="configurationSaver">A <see cref="IConfigurationSaver"/> used for constructing <see cref="SaveConfigurationOperation"/>s. Not <see langword="null"/>.</param>
        /// <param name="firewallManager">A <see cref="IFirewallManager"/> used for constructing <see cref="AddFirewallExemptionOperation"/>s and <see cref="RemoveFirewallExemptionOperation"/>s. Not <see langword="null"/>.</param>
        /// <param name="urlManager">A <see cref="IUrlManager"/> used for constructing <see cref="ChangeUrlReservationOperation"/>s. Not <see langword="null"/>.</param>
        /// <param name="certificateBindingManager">A <see cref="ICertificateBindingManager"/> used for constructing <see cref="AddCertificateBindingOperation"/>s and <see cref="RemoveCertificateBindingOperation"/>s. Not <see langword="null"/>.</param>
        /// <param name="fileUtilities">A <see cref="IFileUtilities"/> used for constructing <see cref="CreateDirectoryOperation"/>s. Not <see langword="null"/>.</param>
        /// <param name="certificateManager">A <see cref="ICertificateManager"/> used for constructing <see cref="GrantFullAccessRightsToCertificatePrivateKeyOperation"/>s. Not <see langword="null"/>.</param>
        /// <param name="accountPrivilegesManager">A <see cref="IAccountPrivilegesManager"/> used for constructing <see cref="AddAccountPrivilegeOperation"/>s. Not <see langword="null"/>.</param>
        /// <param name="windowsServiceInteropManager">A <see cref="IWindowsServiceInteropManager"/> used for retrieving the current <see cref="T:CaldaVex.Core.Common.Identity.IWindowsAccount"/> of the service. Not <see langword="null"/>.</param>
        /// <param name="effectiveMobileModuleConfigurationResolver">A <see cref="IEffectiveMobileModuleConfigurationResolver"/> used to resolve the old settings, as the effective settings can differ in particular cases. Not <see langword="null"/>.</param>
        /// <param name="localGroupMembershipManager">A <see cref="ILocalGroupMembershipManager"/> for constructing <see cref="AssignAccountPerformanceLogUsersGroupMembershipOperation"/>s. Not <see langword="null"/>.</param>
        /// <param name="hostServiceExecutablePath">The path to the host's executable process image file. Not <see langword="null"/>.</param>
        /// <param name="hostServiceInstallationDirectoryPath">The path to the directory that contains the host's installed files. Not <see langword="null"/>.</param>
        /// <param name="hostWindowsServiceName">The name of the host Windows Service.</param>
        public ManagementOperationsBuilder(IEnumerable<ModuleIdentifier> enabledModules, IConfigurationSaver configurationSaver, IFirewallManager firewallManager, IUrlManager urlManager, ICertificateBindingManager certificateBindingManager, IFileUtilities fileUtilities, ICertificateManager certificateManager, IAccountPrivilegesManager accountPrivilegesManager, IWindowsServiceInteropManager windowsServiceInteropManager, IEffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver, ILocalGroupMembershipManager localGroupMembershipManager, string hostServiceExecutablePath, string hostServiceInstallationDirectoryPath, string hostWindowsServiceName)
        {
            // Each dependency and both paths are asserted before any field is assigned, so a null
            // argument stops construction before a partly built instance exists.
            AssertionHelper.NotNull(enabledModules, "enabledModules");
            AssertionHelper.NotNull(configurationSaver, "configurationSaver");
            AssertionHelper.NotNull(firewallManager, "firewallManager");
            AssertionHelper.NotNull(urlManager, "urlManager");
            AssertionHelper.NotNull(certificateBindingManager, "certificateBindingManager");
            AssertionHelper.NotNull(fileUtilities, "fileUtilities");
            AssertionHelper.NotNull(certificateManager, "certificateManager");
            AssertionHelper.NotNull(accountPrivilegesManager, "accountPrivilegesManager");
            AssertionHelper.NotNull(windowsServiceInteropManager, "windowsServiceInteropManager");
            AssertionHelper.NotNull(effectiveMobileModuleConfigurationResolver, "effectiveMobileModuleConfigurationResolver");
            AssertionHelper.NotNull(hostServiceExecutablePath, "hostServiceExecutablePath");
            AssertionHelper.NotNull(hostServiceInstallationDirectoryPath, "hostServiceInstallationDirectoryPath");
            AssertionHelper.NotNull(localGroupMembershipManager, "localGroupMembershipManager");

            this.enabledModules = enabledModules;
            this.configurationSaver = configurationSaver;
            this.firewallManager = firewallManager;
            this.urlManager = urlManager;
            this.certificateBindingManager = certificateBindingManager;
            this.fileUtilities = fileUtilities;
            this.certificateManager = certificateManager;
            this.accountPrivilegesManager = accountPrivilegesManager;
            this.windowsServiceInteropManager = windowsServiceInteropManager;
            this.effectiveMobileModuleConfigurationResolver = effectiveMobileModuleConfigurationResolver;
            this.hostServiceExecutablePath = hostServiceExecutablePath;
            this.hostServiceInstallationDirectoryPath = hostServiceInstallationDirectoryPath;
            this.hostWindowsServiceName = hostWindowsServiceName;
            this.localGroupMembershipManager = localGroupMembershipManager;
        }

        /// <summary>
        /// Builds a <see cref="Queue{T}"/> of <see cref="T:CaldaVex.Core.ManagementTool.IManagementOperation" />s that will apply the security changes between the specified configurations.
        /// </summary>
        /// <param name="newConfiguration">The <see cref="ReadOnlyConfiguration"/> that was last saved. Not <see langword="null"/>.</param>
        /// <param name="oldConfiguration">The <see cref="ConfigurationBundle"/> prior to changes made to the given <paramref name="newConfiguration"/>. If <paramref name="newConfiguration"/> is newly created this parameter can be <c>null</c>.</param>
        /// <returns>A non-<see langword="null"/> <see cref="Queue{T}"/> of <see cref="T:CaldaVex.Core.ManagementTool.IManagementOperation" />s ordered by dependencies.</returns>
        public Queue<IManagementOperation> BuildManagementOperations(ReadOnlyConfiguration newConfiguration, ConfigurationBundle oldConfiguration)
        {
            // Only the new configuration is asserted; oldConfiguration may be null and is passed
            // on as is, meaning first-time setup.
            AssertionHelper.NotNull(newConfiguration, "newConfiguration");

            Queue<IManagementOperation> managementOperations = new Queue<IManagementOperation>();

            // The account is resolved once per build and shared by all security operations, so
            // each of them targets the same account.
            IWindowsAccount serviceWindowsAccount;
            try
            {
                serviceWindowsAccount = windowsServiceInteropManager.GetLogOnAccountForService(hostWindowsServiceName);
            }
            catch (WindowsAccountResolutionException ex)
            {
                // Wrapping the lookup failure means no queue is returned at all, rather than a
                // queue built without an account.
                throw new ManagementOperationException($@"Failed to build management operations as the Windows account for the service name '{hostWindowsServiceName}' could not be retrieved. See the inner exception for details.", ex);
            }

            // A relative log location is combined with the installation directory before its
            // parent is taken, so the directory follows the host install rather than the current
            // process.
            string configuredLogFilePath = newConfiguration.General.LogFileLocation;
            string logFileDirectory = null;
            // With no configured log location, logFileDirectory stays null, and both the log
            // directory creation and its write grant are left out of the queue.
            if (newConfiguration.General.LogFileLocation != null)
            {
                try
                {
                    logFileDirectory = GetLogFileDirectoryPath(configuredLogFilePath);
                }
                catch (FileSystemException ex)
                {
                    throw new ManagementOperationException($@"Failed to build management operations as the log file directory path for log file path '{configuredLogFilePath}' could not be resolved. See the inner exception for details.", ex);
                }
            }

            Logger.Verbose(@"Building security update operations with resolved service account '{0}' and log file directory path '{1}'.", serviceWindowsAccount, logFileDirectory ?? @"<none>");

            // Order matters: directories and file copies are queued before the grants that target
            // the same paths, and the save comes last, after all system changes.
            BuildFileSystemOperations(newConfiguration, logFileDirectory, managementOperations);
            BuildSystemSecurityUpdateOperations(oldConfiguration, newConfiguration, serviceWindowsAccount, logFileDirectory, managementOperations);
            BuildSaveOnlyManagementOperations(newConfiguration, managementOperations);

            return managementOperations;
        }

        /// <summary>
        /// Builds a <see cref="Queue{T}"/> of <see cref="T:CaldaVex.Core.ManagementTool.IManagementOperation" />s that will only save the given configuration data.
        /// </summary>
        /// <param name="newConfiguration">The <see cref="ReadOnlyConfiguration"/> that was last saved. Not <see langword="null"/>.</param>
        /// <returns>A non-<see langword="null"/> <see cref="Queue{T}"/> of <see cref="T:CaldaVex.Core.ManagementTool.IManagementOperation" />s ordered by dependencies.</returns>
        /// <remarks>This operation does not assume or require administrative access. However, the latest configuration changes will not be reflected in the host service unless the component was stopped.</remarks>
        public Queue<IManagementOperation> BuildSaveOnlyManagementOperations(ReadOnlyConfiguration newConfiguration)
        {
            // This path skips the account lookup and all system changes, so it can only ever
            // return a queue holding a single save operation.
            AssertionHelper.NotNull(newConfiguration, "newConfiguration");

            Logger.Verbose(@"Building configuration save-only operation for modules '{0}'.", string.Join(@", ", enabledModules));

            Queue<IManagementOperation> managementOperations = new Queue<IManagementOperation>();
            BuildSaveOnlyManagementOperations(newConfiguration, managementOperations);

            return managementOperations;
        }

        /// <summary>
        /// Shared by both public builders; in the full build it runs last, so the save is the final
        /// item in the queue.
        /// </summary>
        private void BuildSaveOnlyManagementOperations(ReadOnlyConfiguration newConfiguration, Queue<IManagementOperation> managementOperations)
        {
            AssertionHelper.NotNull(newConfiguration, nameof(newConfiguration));
            AssertionHelper.NotNull(managementOperations, nameof(managementOperations));

            managementOperations.Enqueue(new SaveConfigurationOperation(configurationSaver, newConfiguration, enabledModules));
        }

        /// <summary>
        /// Each section compares old and new settings for one service. oldConfiguration != null is
        /// passed as configurationExists, so no removal is built on first-time setup. The general
        /// info service is handled whatever the module set.
        /// </summary>
        private void BuildSystemSecurityUpdateOperations(IConfiguration oldConfiguration, IReadOnlyConfiguration newConfiguration, IWindowsAccount serviceWindowsAccount, string logFileDirectoryPath, Queue<IManagementOperation> managementOperations)
        {
            AssertionHelper.NotNull(newConfiguration, nameof(newConfiguration));
            AssertionHelper.NotNull(serviceWindowsAccount, nameof(serviceWindowsAccount));
            AssertionHelper.NotNull(managementOperations, nameof(managementOperations));

            //
            // General feature updates
            //
            const string infoServiceDescription = @"Brivarex Collaboration Foundation Information Service";

            // The short overload treats both sides as plain HTTP, so this reservation never
            // carries HTTPS.
            BuildUrlReservationandFireWallExemptionRuleOperations(infoServiceDescription, oldConfiguration != null, serviceWindowsAccount, oldConfiguration?.General.InfoServicePort, newConfiguration.General.InfoServicePort, managementOperations);

            //
            // UCMA Adaptor feature updates
            //
            if (!newConfiguration.UcmaAdaptor.UseUntrustedConnection)
            {
                // Update the certificate ACLs
                if (!string.IsNullOrEmpty(newConfiguration.UcmaAdaptor.CertificateThumbprint))
                {
                    // Certificates are looked up by thumbprint in the local machine personal
                    // store. An empty or null thumbprint skips the lookup and the key grant
                    // entirely.
                    ICertificate certificate = certificateManager.GetCertificate(X509FindType.FindByThumbprint, newConfiguration.UcmaAdaptor.CertificateThumbprint, StoreName.My, StoreLocation.LocalMachine);
                    managementOperations.Enqueue(new GrantFullAccessRightsToCertificatePrivateKeyOperation(certificateManager, serviceWindowsAccount, certificate));
                }

                // Update firewall settings
                const string ucmaDescription = @"Brivarex Collaboration Foundation UCMA Listen Port";

                // Only a firewall rule is built for the listen port, with no URL reservation. When
                // UseUntrustedConnection is set, this whole block is skipped, including removal of
                // an earlier listen-port rule.
                BuildFirewallExemptionOperations(ucmaDescription, oldConfiguration != null, oldConfiguration?.UcmaAdaptor.ListenPort, newConfiguration.UcmaAdaptor.ListenPort, managementOperations);
            }

            // Update preferences repository folder and private file transfers cache ACLs
            if (newConfiguration.UcmaAdaptor.LocalPreferencesRepositoryDirectory != null)
            {
                // These grants target the same combined paths that BuildFileSystemOperations
                // queued CreateDirectoryOperations for, and those operations sit earlier in the
                // queue.
                managementOperations.Enqueue(new GrantWritePermissionsOperation(fileUtilities, fileUtilities.GetCombinedPath(hostServiceInstallationDirectoryPath, newConfiguration.UcmaAdaptor.LocalPreferencesRepositoryDirectory), serviceWindowsAccount));
            }
            // Each of the two directories is checked on its own, so a null cache setting only
            // drops the cache grant.
            if (newConfiguration.UcmaAdaptor.PrivateFileTransferCacheDirectory != null)
            {
                managementOperations.Enqueue(new GrantWritePermissionsOperation(fileUtilities, fileUtilities.GetCombinedPath(hostServiceInstallationDirectoryPath, newConfiguration.UcmaAdaptor.PrivateFileTransferCacheDirectory), serviceWindowsAccount));
            }

            //
            // WebClient feature updates
            //
            if (enabledModules.Contains(ModuleIdentifier.PrivateApi))
            {
                // oldConfiguration?.X == false yields false when there is no old configuration,
                // and true only when HTTPS was enabled. That is why the nullable flag can feed the
                // HTTPS arguments directly.
                const string webClientFeatureDescription = @"Brivarex Collaboration Foundation WebClient";

                // Update firewall and URL reservation settings
                BuildUrlReservationandFireWallExemptionRuleOperations(webClientFeatureDescription, oldConfiguration != null, serviceWindowsAccount, oldConfiguration?.WebClientFeature.Port, oldConfiguration?.WebClientFeature.DisableHttps == false, newConfiguration.WebClientFeature.Port, newConfiguration.WebClientFeature.DisableHttps == false, managementOperations);

                // Check if we need to remove old certificate binding 
                string oldCertificateThumbprint = oldConfiguration != null && !oldConfiguration.WebClientFeature.DisableHttps
                    ? oldConfiguration.WebClientFeature.HttpsCertificateThumbprint
                    : null;

                // Check if we need to add a new certificate binding 
                string newCertificateThumbprint = !newConfiguration.WebClientFeature.DisableHttps
                    ? newConfiguration.WebClientFeature.HttpsCertificateThumbprint
                    : null;

                // The old binding may be removed only when an old configuration exists. The new
                // binding is forced on first-time setup, even when the same certificate already
                // appears bound to the port.
                BuildCertificateBindingOperations(webClientFeatureDescription, oldConfiguration != null, oldConfiguration == null, oldConfiguration?.WebClientFeature.Port, oldCertificateThumbprint, newConfiguration.WebClientFeature.Port, newCertificateThumbprint, managementOperations);

                // Update session token settings
                if (!string.IsNullOrEmpty(newConfiguration.WebClientFeature.AuthenticationTokenSigningCertificateThumbprint))
                {
                    // The token-signing key grant is decided separately from DisableHttps, so it
                    // is still queued when HTTPS is off but a signing thumbprint is set.
                    ICertificate certificate = certificateManager.GetCertificate(X509FindType.FindByThumbprint, newConfiguration.WebClientFeature.AuthenticationTokenSigningCertificateThumbprint, StoreName.My, StoreLocation.LocalMachine);
                    managementOperations.Enqueue(new GrantFullAccessRightsToCertificatePrivateKeyOperation(certificateManager, serviceWindowsAccount, certificate));
                }
            }

            //
            // Mobile feature updates
            //
            if (enabledModules.Contains(ModuleIdentifier.MobileChat))
            {
                // Socket Server
                const string mobileClientSocketListenerDescription = @"Brivarex Collaboration Foundation Mobile Client Socket Listener";

                // The socket listener gets a firewall rule only. Its port is compared like any
                // other, so changing it from 5000 to 5001 queues removal of the 5000 rule and
                // addition of the 5001 rule.
                BuildFirewallExemptionOperations(mobileClientSocketListenerDescription, oldConfiguration != null, oldConfiguration?.MobileChatFeature.SocketServerPort, newConfiguration.MobileChatFeature.SocketServerPort, managementOperations);

                // Host Identification Service
                const string identificationServiceDescription = @"Brivarex Collaboration Foundation Mobile Host Identification Web Service";

                // Update firewall and URL reservation settings
                BuildUrlReservationandFireWallExemptionRuleOperations(identificationServiceDescription, oldConfiguration != null, serviceWindowsAccount, oldConfiguration?.MobileChatFeature.IdentificationServicePort, oldConfiguration?.MobileChatFeature.IdentificationServiceSecurityDisabled == false, newConfiguration.MobileChatFeature.IdentificationServicePort, newConfiguration.MobileChatFeature.IdentificationServiceSecurityDisabled == false, managementOperations);

                // Session Token Service
                const string sessionServiceDescription = @"Brivarex Collaboration Foundation Mobile Session Web Service";

                // NOTE: The session service settings are stored on the Host Identification Service, unless the override setting for the Session Token Service is configured 
                int? oldSessionServicePort = oldConfiguration != null
                    ? effectiveMobileModuleConfigurationResolver.GetSessionServicePort(oldConfiguration.MobileChatFeature)
                    : (int?)null;
                // Both old values stay null without an old configuration. An old port of null
                // never causes a removal here, because configurationExists is false in that case
                // anyway.
                bool? oldSessionServiceSecured = oldConfiguration != null
                    ? effectiveMobileModuleConfigurationResolver.IsSessionServiceSecured(oldConfiguration.MobileChatFeature)
                    : (bool?)null;

                // New session values come from the same resolver, so a configuration without its
                // own session settings yields the values the resolver derives.
                int newSessionServicePort = effectiveMobileModuleConfigurationResolver.GetSessionServicePort(newConfiguration.MobileChatFeature);
                bool newSessionServiceSecured = effectiveMobileModuleConfigurationResolver.IsSessionServiceSecured(newConfiguration.MobileChatFeature);

                // Removal of an old session reservation and firewall rule is considered only when
                // the old configuration had the override set. Otherwise only the new reservation
                // and rule are added.
                BuildUrlReservationandFireWallExemptionRuleOperations(sessionServiceDescription, oldConfiguration != null && oldConfiguration.MobileChatFeature.SessionServiceOverrideConfiguration, serviceWindowsAccount, oldSessionServicePort, oldSessionServiceSecured, newSessionServicePort, newSessionServiceSecured, managementOperations);

                // Check if we need to remove old Host Identification Service certificate binding 
                string oldIdentificationServiceCertificateThumbprint = oldConfiguration != null && !oldConfiguration.MobileChatFeature.IdentificationServiceSecurityDisabled
                    ? oldConfiguration.MobileChatFeature.IdentificationServiceCertificateThumbprint
                    : null;

                // Check if we need to add a new certificate binding 
                string newIdentificationServiceCertificateThumbprint = !newConfiguration.MobileChatFeature.IdentificationServiceSecurityDisabled
                    ? newConfiguration.MobileChatFeature.IdentificationServiceCertificateThumbprint
                    : null;

                // The identification service binding follows the same rules as the WebClient
                // binding: removal needs an old configuration, and forcing happens only on
                // first-time setup.
                BuildCertificateBindingOperations(identificationServiceDescription, oldConfiguration != null, oldConfiguration == null, oldConfiguration?.MobileChatFeature.IdentificationServicePort, oldIdentificationServiceCertificateThumbprint, newConfiguration.MobileChatFeature.IdentificationServicePort, newIdentificationServiceCertificateThumbprint, managementOperations);

                // Check if we need to remove old Session Token Service certificate binding 
                string oldSessionServiceCertificateThumbprint = oldConfiguration != null && oldSessionServiceSecured == true
                    ? effectiveMobileModuleConfigurationResolver.GetSessionServiceCertificateThumbprint(oldConfiguration.MobileChatFeature)
                    : null;

                // Check if we need to add a new certificate binding 
                string newSessionServiceCertificateThumbprint = newSessionServiceSecured
                    ? effectiveMobileModuleConfigurationResolver.GetSessionServiceCertificateThumbprint(newConfiguration.MobileChatFeature)
                    : null;

                // Forcing requires both first-time setup and the override in the new
                // configuration. Without the override, an unchanged thumbprint already read from
                // the port skips the session binding.
                BuildCertificateBindingOperations(sessionServiceDescription, oldConfiguration != null && oldConfiguration.MobileChatFeature.SessionServiceOverrideConfiguration, oldConfiguration == null && newConfiguration.MobileChatFeature.SessionServiceOverrideConfiguration, oldSessionServicePort, oldSessionServiceCertificateThumbprint, newSessionServicePort, newSessionServiceCertificateThumbprint, managementOperations);

                // Socket Server certificate
                string newSocketServerCertificateThumbprint = !newConfiguration.MobileChatFeature.SocketServerSecurityDisabled
                    ? newConfiguration.MobileChatFeature.SocketServerCertificateThumbprint
                    : null;
                // A null certificate from the lookup, as well as disabled socket security or an
                // empty thumbprint, leaves the socket server without a key grant.
                ICertificate socketServerNewCertificate = string.IsNullOrEmpty(newSocketServerCertificateThumbprint) ? null : certificateManager.GetCertificate(X509FindType.FindByThumbprint, newSocketServerCertificateThumbprint, StoreName.My, StoreLocation.LocalMachine);
                // The null check also covers a lookup that found no certificate for a non-empty
                // thumbprint.
                if (socketServerNewCertificate != null)
                {
                    managementOperations.Enqueue(new GrantFullAccessRightsToCertificatePrivateKeyOperation(certificateManager, serviceWindowsAccount, socketServerNewCertificate));
                }

                // Session Token Service certificate
                string newAuthenticationTokenSigningCertificateThumbprint = newConfiguration.MobileChatFeature.AuthenticationTokenSigningCertificateThumbprint;
                // The mobile token-signing certificate is considered whatever the security flags,
                // and only its thumbprint and the lookup result decide the grant.
                ICertificate authenticationTokenSigningNewCertificate = string.IsNullOrEmpty(newAuthenticationTokenSigningCertificateThumbprint) ? null : certificateManager.GetCertificate(X509FindType.FindByThumbprint, newAuthenticationTokenSigningCertificateThumbprint, StoreName.My, StoreLocation.LocalMachine);
                if (authenticationTokenSigningNewCertificate != null)
                {
                    managementOperations.Enqueue(new GrantFullAccessRightsToCertificatePrivateKeyOperation(certificateManager, serviceWindowsAccount, authenticationTokenSigningNewCertificate));
                }

                // APNSCertificate certificate
                if (newConfiguration.MobileChatFeature.SupportedPlatforms.HasFlag(MobilePlatforms.Apple))
                {
                    // HasFlag is true when every bit of Apple is set in SupportedPlatforms, so
                    // other platforms alone never trigger the push certificate grant.
                    string newApnsCertificateThumbprint = newConfiguration.MobileChatFeature.ApnsCertificateThumbprint;
                    ICertificate apnsNewCertificate = string.IsNullOrEmpty(newApnsCertificateThumbprint) ? null : certificateManager.GetCertificate(X509FindType.FindByThumbprint, newApnsCertificateThumbprint, StoreName.My, StoreLocation.LocalMachine);
                    if (apnsNewCertificate != null)
                    {
                        managementOperations.Enqueue(new GrantFullAccessRightsToCertificatePrivateKeyOperation(certificateManager, serviceWindowsAccount, apnsNewCertificate));
                    }
                }
            }

            //
            // API feature updates
            //
            if (enabledModules.Contains(ModuleIdentifier.FoundationApi))
            {
                // The API reservation and binding use SecurityDisabled == false as their HTTPS
                // flag, so a disabled-security API gets a plain HTTP reservation and no
                // certificate is requested for binding.
                const string infoServiceFeatureDescription = @"Brivarex Collaboration Foundation API";

                BuildUrlReservationandFireWallExemptionRuleOperations(infoServiceFeatureDescription, oldConfiguration != null, serviceWindowsAccount, oldConfiguration?.FoundationApiFeature.Port, oldConfiguration?.FoundationApiFeature.SecurityDisabled == false, newConfiguration.FoundationApiFeature.Port, newConfiguration.FoundationApiFeature.SecurityDisabled == false, managementOperations);

                // Old bindings needed?
                string oldCertificateThumbprint = oldConfiguration != null && !oldConfiguration.FoundationApiFeature.SecurityDisabled
                    ? oldConfiguration.FoundationApiFeature.HttpsCertificateThumbprint
                    : null;

                // New bindings needed?
                string newCertificateThumbprint = !newConfiguration.FoundationApiFeature.SecurityDisabled
                    ? newConfiguration.FoundationApiFeature.HttpsCertificateThumbprint
                    : null;

                // Same old and new thumbprint rules as the WebClient section: a thumbprint counts
                // only while security is enabled on that side.
                BuildCertificateBindingOperations(infoServiceFeatureDescription, oldConfiguration != null, oldConfiguration == null, oldConfiguration?.FoundationApiFeature.Port, oldCertificateThumbprint, newConfiguration.FoundationApiFeature.Port, newCertificateThumbprint, managementOperations);

                // Fix config file permissions
                string agentsFile = Path.Combine(hostServiceInstallationDirectoryPath, @"Config", @"Agents.xml");
                // These paths match the GetFoundationApiConfigFilePath results that
                // BuildFileSystemOperations used as copy targets, which are queued earlier in the
                // same queue.
                string usersFile = Path.Combine(hostServiceInstallationDirectoryPath, @"Config", @"Users.xml");
                string throttlingFile = Path.Combine(hostServiceInstallationDirectoryPath, @"Config", @"Throttles.xml");

                // Three separate grants are queued, one for each file.
                Logger.Verbose(@"Building write permissions granting operation for Foundation API configuration files at '{0}', '{1}', and '{2}'.", agentsFile, usersFile, throttlingFile);

                // Write access is granted file by file on the copied configuration files, not on
                // the Config folder as a whole.
                managementOperations.Enqueue(new GrantWritePermissionsOperation(fileUtilities, agentsFile, serviceWindowsAccount));
                managementOperations.Enqueue(new GrantWritePermissionsOperation(fileUtilities, usersFile, serviceWindowsAccount));
                managementOperations.Enqueue(new GrantWritePermissionsOperation(fileUtilities, throttlingFile, serviceWindowsAccount));
            }

            // Account privileges come last in the security stage. The log directory grant inside
            // it follows the directory creation queued by the file-system stage.
            BuildServiceAccountPrivilegeOperations(serviceWindowsAccount, logFileDirectoryPath, managementOperations);
        }

        /// <summary>
        /// Queues template copies for the Foundation API, then creates the log, preferences and
        /// cache directories. Every operation here runs before any security operation in the full
        /// build.
        /// </summary>
        private void BuildFileSystemOperations(IReadOnlyConfiguration newConfiguration, string logFileDirectoryPath, Queue<IManagementOperation> managementOperations)
        {
            AssertionHelper.NotNull(newConfiguration, nameof(newConfiguration));
            AssertionHelper.NotNull(managementOperations, nameof(managementOperations));

            //
            // Foundation API file permissions
            //
            if (enabledModules.Contains(ModuleIdentifier.FoundationApi))
            {
                // Each destination lies in the Config folder under the installation directory.
                string foundationApiAgentsConfigurationFilePath = GetFoundationApiConfigFilePath(@"Agents.xml");
                string foundationApiUsersConfigurationFilePath = GetFoundationApiConfigFilePath(@"Users.xml");
                string foundationApiThrottlingConfigurationFilePath = GetFoundationApiConfigFilePath(@"Throttles.xml");

                Logger.Verbose(@"Building file copy operations for Foundation API config files at '{0}', '{1}', and '{2}'.", foundationApiAgentsConfigurationFilePath, foundationApiUsersConfigurationFilePath, foundationApiThrottlingConfigurationFilePath);

                // The source is a relative Templates path built with Path.Combine alone, unlike
                // the destination, which is anchored to the installation directory.
                managementOperations.Enqueue(new CopyFileOperation(fileUtilities, Path.Combine(@"Templates", @"Agents.xml"), foundationApiAgentsConfigurationFilePath));
                managementOperations.Enqueue(new CopyFileOperation(fileUtilities, Path.Combine(@"Templates", @"Users.xml"), foundationApiUsersConfigurationFilePath));
                managementOperations.Enqueue(new CopyFileOperation(fileUtilities, Path.Combine(@"Templates", @"Throttles.xml"), foundationApiThrottlingConfigurationFilePath));
            }

            //
            // Create directories
            //

            //
            // Preference Adaptor directories
            //

            string preferencesDir = fileUtilities.GetCombinedPath(hostServiceInstallationDirectoryPath, newConfiguration.UcmaAdaptor.LocalPreferencesRepositoryDirectory);

            // Ensure log dir exists
            if (logFileDirectoryPath != null)
            {
                // Queued only when a log location was configured and resolved; the matching write
                // grant uses the same null test.
                managementOperations.Enqueue(new CreateDirectoryOperation(fileUtilities, logFileDirectoryPath));
            }

            Logger.Verbose(@"Building directory creation operations for local preferences repository directory at '{0}'.", preferencesDir);

            // Queued on every call, whatever the module set, unlike the write grant, which tests
            // the preferences setting for null first.
            managementOperations.Enqueue(new CreateDirectoryOperation(fileUtilities, preferencesDir));

            //
            // Cache directory
            //
            string cacheDir = fileUtilities.GetCombinedPath(hostServiceInstallationDirectoryPath, newConfiguration.UcmaAdaptor.PrivateFileTransferCacheDirectory);

            // The cache directory is resolved against the installation directory in the same way
            // as the preferences directory.
            Logger.Verbose(@"Building directory creation operations for private file transfers cache directory at '{0}'.", cacheDir);

            // This is the last file-system operation, so the cache directory exists in the queue
            // before its write grant in the security stage.
            managementOperations.Enqueue(new CreateDirectoryOperation(fileUtilities, cacheDir));
        }

        /// <summary>
        /// Path.Combine joins three parts, so an installation directory of C:\Host and Agents.xml
        /// give C:\Host\Config\Agents.xml.
        /// </summary>
        private string GetFoundationApiConfigFilePath(string configFileName) => Path.Combine(hostServiceInstallationDirectoryPath, @"Config", configFileName);

        /// <summary>
        /// Combines the location with the installation directory, then returns its parent
        /// directory. A FileSystemException from either step is wrapped by
        /// BuildManagementOperations into a ManagementOperationException.
        /// </summary>
        private string GetLogFileDirectoryPath(string logFileLocation)
        {
            AssertionHelper.NotNull(logFileLocation, @"logFileLocation");

            string logFileLocationRelativeToServiceInstallationDirectory = fileUtilities.GetCombinedPath(hostServiceInstallationDirectoryPath, logFileLocation);
            return fileUtilities.GetParentDirectoryPath(logFileLocationRelativeToServiceInstallationDirectory);
        }

        /// <summary>
        /// With old port 8080 and new port 8443, the 8080 rule is removed and an 8443 rule is
        /// added. With an unchanged port, only the addition is queued. The addition is queued on
        /// every call, and ?? 0 only satisfies the int parameter.
        /// </summary>
        private void BuildFirewallExemptionOperations(string ruleDescription, bool configurationExists, int? oldPort, int newPort, Queue<IManagementOperation> managementOperations)
        {
            if (configurationExists && oldPort != newPort)
            {
                Logger.Verbose(@"Building firewall exemption rule removal operation for '{0}' for old port '{1}'.", ruleDescription, oldPort ?? 0);

                managementOperations.Enqueue(new RemoveFirewallExemptionOperation(firewallManager, oldPort ?? 0, hostServiceExecutablePath, ruleDescription));
            }
            else
            {
                // The reason in the log tells a first-time setup apart from an unchanged port.
                Logger.Verbose(@"Skipping building of firewall exemption rule removal operation for '{0}' for as {1}.", ruleDescription, configurationExists ? @"port has not changed" : @"configuration does not exist");
            }

            // The addition is queued without any check that a rule already exists.
            Logger.Verbose(@"Building of firewall exemption rule addition operation for '{0}' for new port '{1}'.", ruleDescription, newPort);

            managementOperations.Enqueue(new AddFirewallExemptionOperation(firewallManager, newPort, hostServiceExecutablePath, ruleDescription));
        }

        /// <summary>
        /// Builds a single ChangeUrlReservationOperation that carries the new reservation and, when
        /// the port changed, the old one. Only the port is compared, so switching HTTPS on the same
        /// port passes a null current reservation. Both reservations use the account resolved for
        /// this build.
        /// </summary>
        private void BuildUrlReservationOperations(string ruleDescription, bool configurationExists, IWindowsAccount account,
            int? oldPort, bool? oldIsHttps, int newPort, bool newIsHttps, Queue<IManagementOperation> managementOperations)
        {
            Logger.Verbose(@"Building URL reservation exemption rule addition operation for '{0}' for port '{1}', HTTPS '{2}' and account '{3}'.", ruleDescription, newPort, newIsHttps, account);

            UrlReservation currentReservation = null;

            UrlReservation newReservation = new UrlReservation(newPort, newIsHttps, account);

            // On first-time setup oldPort is null and differs from any new port, so
            // configurationExists alone keeps the removal out.
            if (configurationExists && oldPort != newPort)
            {
                Logger.Verbose(@"Building URL reservation exemption rule removal operation for '{0}' for port '{1}', HTTPS '{2}' and account '{3}'.", ruleDescription, oldPort ?? 0, oldIsHttps ?? false, account);

                currentReservation = new UrlReservation(oldPort ?? 0, oldIsHttps ?? false, account);
            }
            else
            {
                Logger.Verbose(@"Skipping building URL reservation exemption rule removal operation for '{0}' as {1}.", ruleDescription, configurationExists ? @"port has not changed" : @"configuration does not exist");
            }

            // One operation covers both sides, so no separate removal is queued for URL
            // reservations.
            managementOperations.Enqueue(new ChangeUrlReservationOperation(urlManager, newReservation, currentReservation));
        }

        /// <summary>
        /// Used for services with no HTTPS switch; false is passed for both old and new HTTPS.
        /// </summary>
        private void BuildUrlReservationandFireWallExemptionRuleOperations(string ruleDescription, bool configurationExists, IWindowsAccount account,
            int? oldPort, int newPort,
            Queue<IManagementOperation> managementOperations)
        {
            BuildUrlReservationandFireWallExemptionRuleOperations(ruleDescription, configurationExists, account, oldPort, false, newPort, false, managementOperations);
        }

        /// <summary>
        /// For each service the URL reservation is queued before its firewall rules, so the queue
        /// groups the two per service.
        /// </summary>
        private void BuildUrlReservationandFireWallExemptionRuleOperations(string ruleDescription, bool configurationExists, IWindowsAccount account,
            int? oldPort, bool? oldIsHttps, int newPort, bool newIsHttps,
            Queue<IManagementOperation> managementOperations)
        {
            BuildUrlReservationOperations(ruleDescription, configurationExists, account, oldPort, oldIsHttps, newPort, newIsHttps, managementOperations);
            BuildFirewallExemptionOperations(ruleDescription, configurationExists, oldPort, newPort, managementOperations);
        }

        /// <summary>
        /// An old binding (443, A) moving to 8443 with certificate B is removed first. The port's
        /// current binding is then read. When it differs from B it is removed, and B is added.
        /// Keeping 443 but switching A to B skips the first removal, then removes A and adds B.
        /// </summary>
        private void BuildCertificateBindingOperations(string ruleDescription, bool removeOldCertificateConfiguration, bool forceCertificateUpdate, int? oldPort, string oldCertificateThumbprint, int newPort, string newCertificateThumbprint, Queue<IManagementOperation> managementOperations)
        {
            // All three conditions are needed. Without a changed port, the current binding on the
            // new port is handled by the steps below instead.
            if (removeOldCertificateConfiguration && !string.IsNullOrEmpty(oldCertificateThumbprint) && oldPort != newPort)
            {
                Logger.Verbose(@"Building certificate binding removal operation for '{0}' for port '{1}', and certificate with thumbprint '{2}'.", ruleDescription, oldPort ?? 0, oldCertificateThumbprint);

                managementOperations.Enqueue(new RemoveCertificateBindingOperation(certificateBindingManager, oldPort ?? 0, oldCertificateThumbprint));
            }
            else
            {
                // The nested conditional names the first reason that applies: no old
                // configuration, then no old thumbprint, then an unchanged port.
                Logger.Verbose(@"Skipping building certificate binding removal operation for '{0}' as {1}.", ruleDescription, removeOldCertificateConfiguration ? string.IsNullOrEmpty(oldCertificateThumbprint) ? @"no certificate was previously bound" : @"port has not changed" : @"configuration does not exist");
            }

            string currentCertificateThumbprint;
            try
            {
                // This reads the binding on the port now, at build time, not after any queued
                // operation has run.
                currentCertificateThumbprint = certificateBindingManager.GetCertificateThumbprint(newPort);
            }
            catch (CertificateBindingException ex)
            {
                // A lookup failure abandons the rest of this binding. Any old-port removal queued
                // above stays in the queue.
                Logger.Warn(@"Skipping building of certificate binding addition operation for '{0}' on new port '{1}' as certificate failed to bind. See inner exception for details.", ex, ruleDescription, newPort);
                return;
            }

            // The comparison ignores case, so thumbprints differing only in letter case count as
            // equal. Two nulls also count as equal, so an unbound port with HTTPS off returns here
            // unless forced.
            if (string.Equals(currentCertificateThumbprint, newCertificateThumbprint, StringComparison.OrdinalIgnoreCase) && !forceCertificateUpdate)
            {
                Logger.Verbose(@"Skipping building of certificate binding addition operation for '{0}' as the certificate is already bound to port '{1}'.", ruleDescription, newPort);
                return;
            }

            // Any binding already on the new port is removed before the new one is added,
            // including the same certificate when forced. Disabling HTTPS on a port bound to A
            // queues only this removal.
            if (!string.IsNullOrEmpty(currentCertificateThumbprint))
            {
                Logger.Verbose(@"Building certificate binding removal operation for '{0}' on new port '{1}' for conflicting certificate with thumbprint '{2}'.", ruleDescription, newPort, currentCertificateThumbprint);

                managementOperations.Enqueue(new RemoveCertificateBindingOperation(certificateBindingManager, newPort, currentCertificateThumbprint));
            }

            // A null new thumbprint, meaning security or HTTPS is off, leaves the port without a
            // binding after any removal above.
            if (!string.IsNullOrEmpty(newCertificateThumbprint))
            {
                Logger.Verbose(@"Building certificate binding addition operation for '{0}' on new port '{1}' for certificate with thumbprint '{2}' and forced execution: '{3}'.", ruleDescription, newPort, newCertificateThumbprint, forceCertificateUpdate);

                // The force flag is passed on, so the operation can act on it when it runs.
                managementOperations.Enqueue(new AddCertificateBindingOperation(certificateBindingManager, newPort, newCertificateThumbprint, forceCertificateUpdate));
            }
            else
            {
                Logger.Verbose(@"Skipping building of certificate binding addition operation for '{0}' on new port '{1}' as no certificate has been specified.", ruleDescription, newPort);
            }
        }

        /// <summary>
        /// Grants the service account the Windows log on as a service right, write access to the
        /// log directory when one is configured, and the group membership named by the last
        /// operation.
        /// </summary>
        private void BuildServiceAccountPrivilegeOperations(IWindowsAccount windowsAccount, string logFileDirectoryPath, Queue<IManagementOperation> managementOperations)
        {
            AssertionHelper.NotNull(windowsAccount, nameof(windowsAccount));
            AssertionHelper.NotNull(managementOperations, nameof(managementOperations));

            // The right is queued on every full build, whatever the modules or whether the account
            // already holds it.
            managementOperations.Enqueue(new AddAccountPrivilegeOperation(accountPrivilegesManager, windowsAccount, @"SeServiceLogonRight"));

            // Ensure log file directory can be written to
            if (logFileDirectoryPath != null)
            {
                // Tested against null like the directory creation in BuildFileSystemOperations, so
                // the grant is queued only when that creation was.
                managementOperations.Enqueue(new GrantWritePermissionsOperation(fileUtilities, logFileDirectoryPath, windowsAccount));
            }

            // The group membership is the last security operation, just ahead of the save that
            // BuildManagementOperations appends.
            managementOperations.Enqueue(new AssignAccountPerformanceLogUsersGroupMembershipOperation(localGroupMembershipManager, windowsAccount));
        }
    }
}
