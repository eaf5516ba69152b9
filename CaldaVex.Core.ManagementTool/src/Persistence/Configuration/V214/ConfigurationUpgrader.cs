/*
 * Converts a whole V213 configuration bundle into its V214 form by rebuilding each of its seven
 * sections with its own private helper and then assembling a new bundle from the results.
 * UpgradeAsync is the only entry point. It calls the section helpers one after another. Each
 * section helper copies plain settings straight across and hands enum values and certificate
 * criteria to small mapping helpers. Those mapping helpers translate enum members case by case and
 * throw ArgumentException for anything they do not list; UpgradeAsync wraps that as a
 * DataUpgradeException with reason UnrecognizedValue, and wraps every other failure with reason
 * Unknown. The class has no fields, so one instance can upgrade any number of bundles.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using V213 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V213;
using V214 = CaldaVex.Core.ManagementTool.Persistence.Configuration.V214;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214
{
    /// <summary>
    /// Implements the V213-to-V214 step of IUpgrader. Every helper is static and the class keeps no
    /// state, so the only input to an upgrade is the bundle passed to UpgradeAsync.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V213.Model.ConfigurationBundle, V214.Model.ConfigurationBundle>
    {
        /// <summary>
        /// Runs synchronously and hands back an already completed task. The method is not marked
        /// async, so a DataUpgradeException from the catch blocks is thrown at the call itself
        /// rather than stored in a faulted task; callers must be ready for it there.
        /// </summary>
        public Task<V214.Model.ConfigurationBundle> UpgradeAsync(V213.Model.ConfigurationBundle previous)
        {
            // Every step that can throw runs inside this try, including the forced list projection
            // in the mobile section, so any failure leaves through one of the two wrapping catch
            // blocks.
            try
            {
                // Sections are upgraded in a fixed order, and the first one that throws stops the
                // rest, so a partial V214 bundle is never built or returned.
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var mindAlignAdaptor = UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePointFeature = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);

                // The constructor takes the API feature section first, ahead of the general
                // section. Arguments are matched by position, so this order must follow the V214
                // constructor and not the order in which the sections were upgraded above.
                var configurationBundle = new V214.Model.ConfigurationBundle(foundationApiFeature,
                                                                             general,
                                                                             ucmaAdaptor,
                                                                             mindAlignAdaptor,
                                                                             mobileChatFeature,
                                                                             sharePointFeature,
                                                                             webClientFeature);
                // All work is already finished here, so the result is wrapped in a completed task
                // instead of awaiting anything.
                return Task.FromResult(configurationBundle);
            }
            catch (ArgumentException exception)
            {
                // ArgumentException comes from the default branches of the enum helpers when a
                // stored value has no matching case. Subclasses such as ArgumentNullException also
                // land here, so if a V214 model constructor throws one, it is reported as
                // UnrecognizedValue too. The original exception becomes the inner exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", exception, UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // Any other exception type is wrapped with reason Unknown. This clause has to stay
                // after the ArgumentException clause, because C# refuses to compile a more
                // specific catch placed after a general one.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>("Encountered an error upgrading configuration, see inner exception for details.", exception, UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the eleven general settings and sends the two enum-typed ones, logging level and
        /// adaptor type, through their helpers. A null in either one stays null.
        /// </summary>
        private static V214.Model.GeneralConfiguration UpgradeGeneralConfiguration(V213.Model.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            // A logging level outside the four the helper lists aborts the whole bundle, not just
            // this field.
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            var adaptorType = UpgradeAdaptorType(previous.AdaptorType);
            // V213 names this value InfoServicePort. Only the local name changes; the value is
            // copied unchanged.
            var httpInfoServicePort = previous.InfoServicePort;
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            var maxConcurrentUploads = previous.MaximumConcurrentUploads;
            var maxConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maxMessageLength = previous.MaximumMessageLength;
            var maxStoryLength = previous.MaximumStoryLength;
            var maxUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            // The argument order differs from the order of the reads above: the logging level
            // comes before the log location, and downloads come before uploads. If neighbouring
            // parameters share a type, swapping them would still compile and silently exchange the
            // two values, so check each position against the V214 constructor.
            return new V214.Model.GeneralConfiguration(loggingLevel,
                                                       logFileLocation,
                                                       adaptorType,
                                                       httpInfoServicePort,
                                                       maxConcurrentDownloads,
                                                       maxConcurrentUploads,
                                                       maxUploadFileSizeInKb,
                                                       isInstantMessagingDisabled,
                                                       isComposingStateEnabled,
                                                       maxMessageLength,
                                                       maxStoryLength);
        }
        /// <summary>
        /// Copies the adaptor's connection, directory-lookup and debug settings. Three enum values
        /// and the certificate criteria go through helpers; every other value is passed across
        /// unchanged.
        /// </summary>
        private static V214.Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V213.Model.UcmaAdaptorConfiguration previous)
        {
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var serverName = previous.ServerName;
            var serverPort = previous.ServerPort;
            // A null certificate criterion stays null. Otherwise a new V214 object is built from
            // the same four search values.
            var certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            var shouldAllowMultipleActiveDirectoryLogOnForests = previous.AllowMultipleActiveDirectoryLogOnForests;
            var listenPort = previous.ListenPort;
            var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            // The V213 property is named DebugTransportType. Its value feeds the V214 transport
            // type argument through the same null-preserving mapping the other enums use.
            var transportType = UpgradeTransportType(previous.DebugTransportType);
            var lookupServerAddress = previous.LookupServerAddress;
            var shouldAutodiscoverActiveDirectoryForest = previous.IsActiveDirectoryAutodiscoveryEnabled;
            var adForestName = previous.ActiveDirectoryForestName;
            var adServerName = previous.ActiveDirectoryServerName;
            var shouldUseDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            var adServerPort = previous.ActiveDirectoryServerPort;
            var shoudUseDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            var adNamingContext = previous.ActiveDirectoryNamingContext;
            var adSearchFilter = previous.ActiveDirectorySearchFilter;
            var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
            var isDebugEnabled = previous.IsDebugEnabled;
            // Likewise, DebugAuthenticationProtocol supplies the V214 authentication protocol. A
            // null stays null, and an unlisted member throws ArgumentException.
            var authenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var shouldEnableGroupChatLogging = previous.GroupChatSdkLoggingEnabled;
            var defaultDomain = previous.ActiveDirectoryDefaultDomain;
            // Values are read in one order and passed in another. For example, listenPort is read
            // after the certificate flag but is passed before certificate, and the multiple-forest
            // flag moves from near the top of the reads to just after the naming context. When
            // adding or moving a setting, match each argument against the V214 constructor's
            // parameter list.
            return new V214.Model.UcmaAdaptorConfiguration(isAutoProvisioningEnabled,
                                                           autoProvisioningApplicationId,
                                                           serverVersion,
                                                           serverName,
                                                           serverPort,
                                                           listenPort,
                                                           certificate,
                                                           isGroupChatAutoProvisioningEnabled,
                                                           lookupServerAddress,
                                                           shouldAutodiscoverActiveDirectoryForest,
                                                           adForestName,
                                                           adServerName,
                                                           shouldUseDefaultActiveDirectoryServerPort,
                                                           adServerPort,
                                                           shoudUseDefaultActiveDirectoryNamingContext,
                                                           adNamingContext,
                                                           shouldAllowMultipleActiveDirectoryLogOnForests,
                                                           adSearchFilter,
                                                           defaultDomain,
                                                           localPreferencesRepositoryDirectory,
                                                           isDebugEnabled,
                                                           transportType,
                                                           authenticationProtocol,
                                                           shouldEnableGroupChatLogging);
        }
        /// <summary>
        /// Copies all fifteen settings of this adaptor section one to one, with no mapping helpers.
        /// Hosts, ports, credentials, the key and the connection string are passed as the same
        /// values, and this code applies no transformation to any of them.
        /// </summary>
        private static V214.Model.MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(V213.Model.MindAlignAdaptorConfiguration previous)
        {
            var loginServerHost = previous.LoginServerHost;
            var loginServerPort = previous.LoginServerPort;
            var messagingServerHost = previous.MessagingServerHost;
            var messagingServerPort = previous.MessagingServerPort;
            var tomcatHost = previous.TomcatHost;
            var tomcatPort = previous.TomcatPort;
            var useHttps = previous.UseHttps;
            var useWebService = previous.UseWebService;
            var authenticationDomain = previous.Domain;
            var tokenLifetimeMinutes = previous.TokenLifetimeMinutes;
            var tokenGeneratingUserName = previous.TokenGeneratingUserName;
            var tokenGeneratingPassword = previous.TokenGeneratingPassword;
            var ssoIssuer = previous.SsoIssuer;
            var serverPrivateKey = previous.ServerPrivateKey;
            var dbConnectionString = previous.DatabaseConnectionString;

            // Unlike in the other sections, the argument order here matches the order of the reads
            // exactly.
            return new V214.Model.MindAlignAdaptorConfiguration(loginServerHost,
                                                                loginServerPort,
                                                                messagingServerHost,
                                                                messagingServerPort,
                                                                tomcatHost,
                                                                tomcatPort,
                                                                useHttps,
                                                                useWebService,
                                                                authenticationDomain,
                                                                tokenLifetimeMinutes,
                                                                tokenGeneratingUserName,
                                                                tokenGeneratingPassword,
                                                                ssoIssuer,
                                                                serverPrivateKey,
                                                                dbConnectionString);
        }
        /// <summary>
        /// Maps the authentication method and the HTTPS certificate criteria, and copies the
        /// remaining four values unchanged.
        /// </summary>
        private static V214.Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V213.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            // The method is nullable: an unset method stays unset, and the helper recognizes three
            // members.
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var usesHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;

            // The arguments keep the order of the reads, so each local goes to the position it was
            // read for.
            return new V214.Model.FoundationApiFeatureConfiguration(superUser,
                                                                    authenticationMethod,
                                                                    port,
                                                                    httpsCertificate,
                                                                    usesHttps,
                                                                    encryptionKey);
        }
        /// <summary>
        /// Rebuilds the mobile chat section. Two certificate criteria go through the certificate
        /// helper, the platform list is rebuilt element by element, and everything else is copied.
        /// </summary>
        private static V214.Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V213.Model.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var socketServerPort = previous.SocketServerPort;
            var challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            var webPort = previous.WebServicePort;
            var filePort = previous.FileServerPort;
            var isSecurityEnabled = previous.SecurityEnabled;
            // The security certificate and the push certificate further down are converted
            // independently, and either one may be null.
            var securityCertificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            var blackBerryMdsPushServiceUrl = previous.BlackBerryMdsPushServiceUrl;
            var blackBerryDeviceTargetPort = previous.BlackBerryDeviceTargetPort;
            var blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            var blackBerry10DeviceTargetPort = previous.BlackBerry10DeviceTargetPort;
            var ldapPath = previous.ActiveDirectoryLdapPath;
            // The null-conditional operator keeps a null list null instead of throwing, and an
            // empty list becomes a new empty list. ToList forces the projection now, inside the
            // try in UpgradeAsync, so an unknown platform throws here rather than whenever the
            // list is first enumerated. For example, in a list whose second element is an
            // undefined member, the projection stops at that element and the whole upgrade fails
            // as UnrecognizedValue.
            var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).ToList();
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;

            // The two trailing arguments are passed as null; no V213 value is read for them.
            return new V214.Model.MobileChatFeatureConfiguration(hostname,
                                                                 socketServerPort,
                                                                 challengeResponseProxyUrl,
                                                                 fileServerProxyBaseUrl,
                                                                 webPort,
                                                                 filePort,
                                                                 isSecurityEnabled,
                                                                 securityCertificate,
                                                                 blackBerryMdsPushServiceUrl,
                                                                 blackBerryDeviceTargetPort,
                                                                 blackBerry10MdsPushServiceUrl,
                                                                 blackBerry10DeviceTargetPort,
                                                                 ldapPath,
                                                                 supportedPlatforms,
                                                                 apnsCertificate,
                                                                 apnsHostname,
                                                                 apnsPort,
                                                                 null,
                                                                 null);
        }
        /// <summary>
        /// Maps the single sign-on certificate criteria and copies the port and the authorized
        /// hosts.
        /// </summary>
        private static V214.Model.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(V213.Model.SharePointFeatureConfiguration previous)
        {
            var port = previous.Port;
            var ssoCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // The authorized hosts value is handed to the V214 constructor as the same reference.
            // Unlike the mobile platform list, this method does not rebuild it.
            var authorizedHosts = previous.AuthorizedHosts;

            return new V214.Model.SharePointFeatureConfiguration(port,
                                                                 ssoCertificate,
                                                                 authorizedHosts);
        }
        /// <summary>
        /// Rebuilds the web client section. The authentication method, theme and view go through
        /// enum helpers, the HTTPS criteria go through the certificate helper, and the other twenty
        /// values are copied unchanged.
        /// </summary>
        private static V214.Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V213.Model.WebClientFeatureConfiguration previous)
        {
            var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            var chatRoomUserLimit = previous.ChatRoomUserLimit;
            var exampleUserName = previous.ExampleUserName;
            var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            var defaultUserName = previous.DefaultUserName;
            var useSso = previous.UseSso;
            var helpUrl = previous.HelpUrl;
            var splashScreenUrl = previous.SplashScreenUrl;
            var productName = previous.ProductName;
            var platformName = previous.PlatformName;
            var useHttpst = previous.UseHttps;
            var port = previous.Port;
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var enableThreading = previous.EnableThreading;
            var enableProfilePictures = previous.EnableProfilePictures;
            var enableVersionSwitching = previous.EnableVersionSwitching;
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            var welcomeMessageText = previous.WelcomeMessageText;
            var welcomeMessageLink = previous.WelcomeMessageLink;
            // The theme and the view are both nullable, and each goes through its own helper that
            // recognizes two members.
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);
            var enableAddins = previous.AreAddinsEnabled;
            // Passed as the same reference, as with the authorized hosts list; this method does
            // not rebuild it.
            var addinRewriteRules = previous.AddinRewriteRules;

            // As in the mobile section, the final two arguments are null, and no V213 value is
            // read for them.
            return new V214.Model.WebClientFeatureConfiguration(authenticationMethod,
                                                                chatRoomUserLimit,
                                                                exampleUserName,
                                                                savePreferenceIntervalInSeconds,
                                                                longPollingTimeoutInSeconds,
                                                                defaultUserName,
                                                                useSso,
                                                                helpUrl,
                                                                splashScreenUrl,
                                                                productName,
                                                                platformName,
                                                                useHttpst,
                                                                port,
                                                                httpsCertificate,
                                                                enableThreading,
                                                                enableProfilePictures,
                                                                enableVersionSwitching,
                                                                sessionTimeoutInSeconds,
                                                                welcomeMessageText,
                                                                welcomeMessageLink,
                                                                theme,
                                                                view,
                                                                enableAddins,
                                                                addinRewriteRules,
                                                                null,
                                                                null);

        }
        /// <summary>
        /// Every nullable enum helper below follows this pattern. It switches on the V213 value,
        /// returns null for null, maps each listed member to the V214 member of the same name, and
        /// throws ArgumentException for anything else. Mapping by name rather than by number means
        /// the two enums need not share numbering. A member added to the V213 enum without a case
        /// here falls through to the default branch.
        /// </summary>
        private static V214.Model.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(V213.Model.WebAuthenticationMethod? authenticationMethod)
        {
            V214.Model.WebAuthenticationMethod? upgradedAuthenticationMethod;
            // For a nullable enum, case null matches an unset value, and each constant case
            // matches only when a value is present and equal to it.
            switch (authenticationMethod)
            {
                // An unset method is valid input and comes back as null instead of reaching the
                // default branch.
                case null:
                    upgradedAuthenticationMethod = null;
                    break;
                case V213.Model.WebAuthenticationMethod.Ntlm:
                    upgradedAuthenticationMethod = V214.Model.WebAuthenticationMethod.Ntlm;
                    break;
                case V213.Model.WebAuthenticationMethod.Windows:
                    upgradedAuthenticationMethod = V214.Model.WebAuthenticationMethod.Windows;
                    break;
                // The interpolated message shows the raw value. An undefined member, such as one
                // cast from an out-of-range integer, prints as its number.
                default:
                    throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
            }
            return upgradedAuthenticationMethod;
        }
        /// <summary>
        /// Maps the four listed logging levels. For example, a stored value cast from 99 matches no
        /// case and throws here. UpgradeAsync then reports it as a DataUpgradeException with reason
        /// UnrecognizedValue, with this ArgumentException as the inner exception.
        /// </summary>
        private static V214.Model.LoggingLevel? UpgradeLoggingLevel(V213.Model.LoggingLevel? loggingLevel)
        {
            V214.Model.LoggingLevel? upgradedLoggingLevel;
            switch (loggingLevel)
            {
                case null:
                    upgradedLoggingLevel = null;
                    break;
                case V213.Model.LoggingLevel.Error:
                    upgradedLoggingLevel = V214.Model.LoggingLevel.Error;
                    break;
                case V213.Model.LoggingLevel.Info:
                    upgradedLoggingLevel = V214.Model.LoggingLevel.Info;
                    break;
                case V213.Model.LoggingLevel.Verbose:
                    upgradedLoggingLevel = V214.Model.LoggingLevel.Verbose;
                    break;
                case V213.Model.LoggingLevel.Warning:
                    upgradedLoggingLevel = V214.Model.LoggingLevel.Warning;
                    break;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
            }
            return upgradedLoggingLevel;
        }
        /// <summary>
        /// Maps the two listed adaptor types; a null adaptor type stays null.
        /// </summary>
        private static V214.Model.AdaptorType? UpgradeAdaptorType(V213.Model.AdaptorType? adaptorType)
        {
            V214.Model.AdaptorType? upgradedAdaptorType;
            switch (adaptorType)
            {
                case null:
                    upgradedAdaptorType = null;
                    break;
                case V213.Model.AdaptorType.Lync:
                    upgradedAdaptorType = V214.Model.AdaptorType.Lync;
                    break;
                case V213.Model.AdaptorType.MindAlign:
                    upgradedAdaptorType = V214.Model.AdaptorType.MindAlign;
                    break;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown adaptor type '{adaptorType}'.");
            }
            return upgradedAdaptorType;
        }
        /// <summary>
        /// Maps the three listed server versions by name; any other value throws.
        /// </summary>
        private static V214.Model.UcmaServerVersion? UpgradeUcmaServerVersion(V213.Model.UcmaServerVersion? ucmaServerVersion)
        {
            V214.Model.UcmaServerVersion? upgradedVersion;
            switch (ucmaServerVersion)
            {
                case null:
                    upgradedVersion = null;
                    break;
                case V213.Model.UcmaServerVersion.Ocs2007R2:
                    upgradedVersion = V214.Model.UcmaServerVersion.Ocs2007R2;
                    break;
                case V213.Model.UcmaServerVersion.Lync2010:
                    upgradedVersion = V214.Model.UcmaServerVersion.Lync2010;
                    break;
                case V213.Model.UcmaServerVersion.Lync2013:
                    upgradedVersion = V214.Model.UcmaServerVersion.Lync2013;
                    break;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
            }
            return upgradedVersion;
        }
        /// <summary>
        /// Maps the two transport types. Here it is used only for the value read from
        /// DebugTransportType.
        /// </summary>
        private static V214.Model.TransportType? UpgradeTransportType(V213.Model.TransportType? transportType)
        {
            V214.Model.TransportType? upgradedTransportType;
            switch (transportType)
            {
                case null:
                    upgradedTransportType = null;
                    break;
                case V213.Model.TransportType.Tcp:
                    upgradedTransportType = V214.Model.TransportType.Tcp;
                    break;
                case V213.Model.TransportType.Tls:
                    upgradedTransportType = V214.Model.TransportType.Tls;
                    break;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown transport type '{transportType}'.");
            }
            return upgradedTransportType;
        }
        /// <summary>
        /// Maps the two SIP authentication protocols. Here it is used only for the value read from
        /// DebugAuthenticationProtocol.
        /// </summary>
        private static V214.Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V213.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            V214.Model.SipAuthenticationProtocol? upgradedProtocol;
            switch (sipAuthenticationProtocol)
            {
                case null:
                    upgradedProtocol = null;
                    break;
                case V213.Model.SipAuthenticationProtocol.Kerberos:
                    upgradedProtocol = V214.Model.SipAuthenticationProtocol.Kerberos;
                    break;
                case V213.Model.SipAuthenticationProtocol.Ntlm:
                    upgradedProtocol = V214.Model.SipAuthenticationProtocol.Ntlm;
                    break;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
            }
            return upgradedProtocol;
        }
        /// <summary>
        /// Called six times across five sections, once for each certificate criteria field, so any
        /// change here affects all of them at once.
        /// </summary>
        private static V214.Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(V213.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            // A missing criterion is allowed and stays null, so an unset certificate in any
            // section survives the upgrade without throwing.
            if (certificateSearchCriteria == null)
                return null;

            // The four search values are passed across as they are, with no validation or mapping
            // in this method.
            return new V214.Model.CertificateSearchCriteria(certificateSearchCriteria.FindValue,
                                                            certificateSearchCriteria.FindType,
                                                            certificateSearchCriteria.StoreLocation,
                                                            certificateSearchCriteria.StoreName);
        }
        /// <summary>
        /// Maps the three listed API authentication methods; null stays null.
        /// </summary>
        private static V214.Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V213.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            V214.Model.FoundationApiAuthenticationMethod? upgradedAuthenticationMethod;
            switch (foundationApiAuthenticationMethod)
            {
                case null:
                    upgradedAuthenticationMethod = null;
                    break;
                case V213.Model.FoundationApiAuthenticationMethod.Manual:
                    upgradedAuthenticationMethod = V214.Model.FoundationApiAuthenticationMethod.Manual;
                    break;
                case V213.Model.FoundationApiAuthenticationMethod.Ntlm:
                    upgradedAuthenticationMethod = V214.Model.FoundationApiAuthenticationMethod.Ntlm;
                    break;
                case V213.Model.FoundationApiAuthenticationMethod.Windows:
                    upgradedAuthenticationMethod = V214.Model.FoundationApiAuthenticationMethod.Windows;
                    break;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
            }
            return upgradedAuthenticationMethod;
        }
        /// <summary>
        /// Unlike the other enum helpers, this one takes and returns a non-nullable value, because
        /// it is applied to each element of the platform list rather than to an optional setting.
        /// </summary>
        private static V214.Model.MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(V213.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            V214.Model.MobileChatPlatformIdentifier upgradedPlatformIdentifier;
            // There is no null case, because the parameter cannot be null. Every value, defined or
            // not, reaches either a listed case or the default.
            switch (mobileChatPlatformIdentifier)
            {
                case V213.Model.MobileChatPlatformIdentifier.Apple:
                    upgradedPlatformIdentifier = V214.Model.MobileChatPlatformIdentifier.Apple;
                    break;
                case V213.Model.MobileChatPlatformIdentifier.BlackBerry:
                    upgradedPlatformIdentifier = V214.Model.MobileChatPlatformIdentifier.BlackBerry;
                    break;
                case V213.Model.MobileChatPlatformIdentifier.BlackBerry10:
                    upgradedPlatformIdentifier = V214.Model.MobileChatPlatformIdentifier.BlackBerry10;
                    break;
                // A platform without a case here aborts the list projection, and with it the whole
                // upgrade.
                default:
                    throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
            }
            return upgradedPlatformIdentifier;
        }
        /// <summary>
        /// Maps the two listed web client themes; null stays null.
        /// </summary>
        private static V214.Model.WebClientTheme? UpgradeWebClientTheme(V213.Model.WebClientTheme? webClientTheme)
        {
            V214.Model.WebClientTheme? upgradedWebClientTheme;
            switch (webClientTheme)
            {
                case null:
                    upgradedWebClientTheme = null;
                    break;
                case V213.Model.WebClientTheme.Classic:
                    upgradedWebClientTheme = V214.Model.WebClientTheme.Classic;
                    break;
                case V213.Model.WebClientTheme.Lync:
                    upgradedWebClientTheme = V214.Model.WebClientTheme.Lync;
                    break;
                default:
                    throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
            }
            return upgradedWebClientTheme;
        }
        /// <summary>
        /// Maps the two web client views, with the same null and default handling as the theme
        /// helper.
        /// </summary>
        private static V214.Model.WebClientView? UpgradeWebClientView(V213.Model.WebClientView? webClientView)
        {
            V214.Model.WebClientView? upgradedView;
            switch (webClientView)
            {
                case null:
                    upgradedView = null;
                    break;
                case V213.Model.WebClientView.Classic:
                    upgradedView = V214.Model.WebClientView.Classic;
                    break;
                case V213.Model.WebClientView.Streams:
                    upgradedView = V214.Model.WebClientView.Streams;
                    break;
                default:
                    // Thrown for a view with no listed case. Like the other helpers' exceptions,
                    // it reaches UpgradeAsync as an ArgumentException and is reported as
                    // UnrecognizedValue.
                    throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
            }
            return upgradedView;
        }
    }
}
