namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Data;

    using V27 = ManagementTool.Persistence.Configuration.V27;

    /// <summary>
    ///     Upgrades configuration from <see cref="V27" /> to <see cref="V29" />.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V27.Model.ConfigurationBundle, Model.ConfigurationBundle>
    {
        /// <summary>
        ///     Upgrades asynchronously the previous version of a data object to the current version.
        /// </summary>
        /// <param name="previous">The previous version of the data object.</param>
        /// <returns>A task yielding the upgraded version of the data object.</returns>
        public Task<Model.ConfigurationBundle> UpgradeAsync(V27.Model.ConfigurationBundle previous)
        {
            try
            {
                // Each section is upgraded on its own, and the first converter to throw stops the
                // whole upgrade. No partially upgraded bundle is ever returned.
                Model.GeneralConfiguration general = UpgradeGeneralConfiguration(previous.General);
                Model.UcmaAdaptorConfiguration ucmaAdaptor =
                    UpgradeUcmaAdaptorConfiguration(previous.GroupChatAdaptor);
                Model.MindAlignAdaptorConfiguration mindAlignAdaptor =
                    UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
                Model.FoundationApiFeatureConfiguration foundationApiFeature =
                    UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                Model.MobileChatFeatureConfiguration mobileChatFeature =
                    UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                Model.SharePointFeatureConfiguration sharePointFeature =
                    UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                // The web client upgrade needs the previous adaptor section as well, because the
                // add-in settings move from there into the web client feature.
                Model.WebClientFeatureConfiguration webClientFeature =
                    UpgradeWebClientFeatureConfiguration(previous.WebClientFeature, previous.GroupChatAdaptor);

                Model.ConfigurationBundle upgraded = new Model.ConfigurationBundle(
                    foundationApiFeature,
                    general,
                    ucmaAdaptor,
                    mindAlignAdaptor,
                    mobileChatFeature,
                    sharePointFeature,
                    webClientFeature);
                // The work is synchronous. The result is wrapped in a completed task only to
                // satisfy the asynchronous interface, so failures surface as exceptions thrown
                // from this call rather than as a faulted task.
                return Task.FromResult(upgraded);
            }
            catch (ArgumentException exception)
            {
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    exception,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    exception,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        ///     Upgrades general configuration.
        /// </summary>
        /// <param name="previous">An instance of general configuration in the previous version to upgrade.</param>
        /// <returns>An upgraded instance of general configuration.</returns>
        private static Model.GeneralConfiguration UpgradeGeneralConfiguration(
            V27.Model.GeneralConfiguration previous)
        {
            // These general values keep their meaning between versions. Only the logging level and
            // the adaptor type need conversion.
            string logFileLocation = previous.LogFileLocation;
            Model.LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            Model.AdaptorType? adaptorType = UpgradeAdaptorType(previous.AdaptorType);
            int? infoServicePort = previous.InfoServicePort;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
            bool? isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            int? maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;

            // The constructor takes its arguments in a different order from the reads above. The
            // upload size, for example, comes before the two flags, so the order here must follow
            // the constructor.
            return new Model.GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                adaptorType,
                infoServicePort,
                maximumConcurrentDownloads,
                maximumConcurrentUploads,
                maximumUploadFileSizeInKb,
                isInstantMessagingDisabled,
                isComposingStateEnabled,
                maximumMessageLength,
                maximumStoryLength);
        }

        /// <summary>
        ///     Upgrades UCMA Adaptor configuration.
        /// </summary>
        /// <param name="previous">An instance of UCMA Adaptor configuration in the previous version to upgrade.</param>
        /// <returns>An upgraded instance of UCMA Adaptor configuration.</returns>
        private static Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(
            V27.Model.GroupChatAdaptorConfiguration previous)
        {
            // The old OCS server name and single sign-on port are carried into the new UCMA fields
            // under their new positions.
            string serverName = previous.OcsServerName;
            int? serverPort = previous.ServerPort;
            Model.UcmaServerVersion? serverVersion = UpgradeOcsServerVersion(previous.OcsServerVersion);
            Model.TransportType? transportType = UpgradeTransportType(previous.TransportType);
            string lookupServerAddress = previous.LookupServerAddress;
            Model.SipAuthenticationProtocol? sipAuthenticationProtocol =
                UpgradeSipAuthenticationProtocol(previous.SipAuthenticationProtocol);
            bool? ocsAuthenticationEnabled = previous.IsSingleSignOnEnabled;
            // The lifted negation keeps null as null, so an unset single sign-on flag stays unset
            // rather than becoming true. A stored true becomes false and a stored false becomes
            // true, so Windows authentication is on exactly when single sign-on was off.
            bool? ocsAuthenticationWindowsEnabled = !ocsAuthenticationEnabled;
            Model.CertificateSearchCriteria ocsAuthenticationCertificate =
                UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            bool? useResourceForest = previous.UseResourceForest;
            int? ocsAuthenticationPort = previous.SsoPort;

            // These settings exist only in the new model. They start unset here, and the literal
            // nulls in the constructor call below are in the same position.
            bool? isAutoProvisioningEnabled = null;
            bool? isGroupChatAutoProvisioningEnabled = null;
            bool? isActiveDirectoryAutodiscoveryEnabled = null;
            bool? useDefaultActiveDirectoryServerPort = null;
            int? activeDirectoryServerPort = null;
            bool? useDefaultActiveDirectoryNamingContext = null;
            bool? groupChatSdkLoggingEnabled = null;
            // The arguments are positional and many share a type, so their order must match the
            // constructor exactly. Swapping two bool? or int? arguments would still compile but
            // store values under the wrong settings.
            return new Model.UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled,
                null,
                serverVersion,
                serverName,
                serverPort,
                ocsAuthenticationPort,
                ocsAuthenticationCertificate,
                isGroupChatAutoProvisioningEnabled,
                lookupServerAddress,
                isActiveDirectoryAutodiscoveryEnabled,
                null,
                null,
                useDefaultActiveDirectoryServerPort,
                activeDirectoryServerPort,
                useDefaultActiveDirectoryNamingContext,
                null,
                useResourceForest,
                null,
                null,
                ocsAuthenticationWindowsEnabled,
                transportType,
                sipAuthenticationProtocol,
                groupChatSdkLoggingEnabled);
        }

        /// <summary>
        ///     Upgrades MindAlign Adaptor configuration.
        /// </summary>
        /// <param name="previous">An instance of MindAlign Adaptor configuration in the previous version to upgrade.</param>
        /// <returns>An upgraded instance of MindAlign Adaptor configuration.</returns>
        private static Model.MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(
            V27.Model.MindAlignAdaptorConfiguration previous)
        {
            // The MindAlign section has the same shape in both versions, so every field is copied
            // without conversion.
            string loginServerHost = previous.LoginServerHost;
            int? loginServerPort = previous.LoginServerPort;
            string messagingServerHost = previous.MessagingServerHost;
            int? messagingServerPort = previous.MessagingServerPort;
            string tomcatHost = previous.TomcatHost;
            int? tomcatPort = previous.TomcatPort;
            bool? useHttps = previous.UseHttps;
            bool? useWebService = previous.UseWebService;
            string domain = previous.Domain;
            int? tokenLifetimeMinutes = previous.TokenLifetimeMinutes;
            string tokenGeneratingUserName = previous.TokenGeneratingUserName;
            string tokenGeneratingPassword = previous.TokenGeneratingPassword;
            string ssoIssuer = previous.SsoIssuer;
            string serverPrivateKey = previous.ServerPrivateKey;
            string databaseConnectionString = previous.DatabaseConnectionString;

            // The token and key values are copied as stored, and nothing here changes their form.
            return new Model.MindAlignAdaptorConfiguration(
                loginServerHost,
                loginServerPort,
                messagingServerHost,
                messagingServerPort,
                tomcatHost,
                tomcatPort,
                useHttps,
                useWebService,
                domain,
                tokenLifetimeMinutes,
                tokenGeneratingUserName,
                tokenGeneratingPassword,
                ssoIssuer,
                serverPrivateKey,
                databaseConnectionString);
        }

        /// <summary>
        ///     Upgrades Foundation API feature configuration.
        /// </summary>
        /// <param name="previous">
        ///     An instance of Foundation API feature configuration in the previous version to upgrade.
        /// </param>
        /// <returns>An upgraded instance of Foundation API feature configuration.</returns>
        private static Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(
            V27.Model.FoundationApiFeatureConfiguration previous)
        {
            // Only the authentication method needs conversion. The other Foundation API values and
            // the certificate criteria are carried over as they are.
            string superUser = previous.SuperUser;
            Model.FoundationApiAuthenticationMethod? authenticationMethod =
                UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            int? port = previous.Port;
            Model.CertificateSearchCriteria httpsCertificate =
                UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? useHttps = previous.UseHttps;
            string encryptionKey = previous.EncryptionKey;

            return new Model.FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                httpsCertificate,
                useHttps,
                encryptionKey);
        }

        /// <summary>
        ///     Upgrades Mobile Chat feature configuration.
        /// </summary>
        /// <param name="previous">
        ///     An instance of Mobile Chat feature configuration in the previous version to upgrade.
        /// </param>
        /// <returns>An upgraded instance of Mobile Chat feature configuration.</returns>
        private static Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
            V27.Model.MobileChatFeatureConfiguration previous)
        {
            // Every Mobile Chat value except the certificates and the platform list is copied
            // unchanged.
            string hostname = previous.Hostname;
            int? socketServerPort = previous.SocketServerPort;
            string challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
            string fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            int? webServicePort = previous.WebServicePort;
            int? fileServerPort = previous.FileServerPort;
            bool? securityEnabled = previous.SecurityEnabled;
            Model.CertificateSearchCriteria securityCertificate =
                UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            string mdsPushServiceUrl = previous.MdsPushServiceUrl;
            int? deviceTargetPort = previous.DeviceTargetPort;
            string activeDirectoryLdapPath = previous.ActiveDirectoryLdapPath;
            // A missing platform list stays null instead of becoming an empty list. ToList runs
            // the conversion immediately, so an unknown platform throws here, inside the try
            // block.
            List<Model.MobileChatPlatformIdentifier> supportedPlatforms = previous.SupportedPlatforms == null
                ? null
                : previous.SupportedPlatforms
                    .Select(UpgradeMobileChatPlatformIdentifier)
                    .ToList();
            Model.CertificateSearchCriteria apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;

            return new Model.MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                challengeResponseProxyUrl,
                fileServerProxyBaseUrl,
                webServicePort,
                fileServerPort,
                securityEnabled,
                securityCertificate,
                mdsPushServiceUrl,
                deviceTargetPort,
                activeDirectoryLdapPath,
                supportedPlatforms,
                apnsCertificate,
                apnsHostname,
                apnsPort);
        }

        /// <summary>
        ///     Upgrades SharePoint feature configuration.
        /// </summary>
        /// <param name="previous">
        ///     An instance of SharePoint feature configuration in the previous version to upgrade.
        /// </param>
        /// <returns>An upgraded instance of SharePoint feature configuration.</returns>
        private static Model.SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(
            V27.Model.SharePointFeatureConfiguration previous)
        {
            int? port = previous.Port;
            Model.CertificateSearchCriteria singleSignOnCertificate =
                UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // The host list is passed on as the same sequence, without copying or filtering.
            IEnumerable<string> authorizedHosts = previous.AuthorizedHosts;

            return new Model.SharePointFeatureConfiguration(port, singleSignOnCertificate, authorizedHosts);
        }

        /// <summary>
        ///     Upgrades Web Client feature configuration.
        /// </summary>
        /// <param name="previous">
        ///     An instance of Web Client feature configuration in the previous version to upgrade.
        /// </param>
        /// <param name="previousGroupChatAdaptorConfiguration">
        ///     An instance of GroupChat Adaptor configuration in the previous version to upgrade.
        /// </param>
        /// <returns>An upgraded instance of Web Client feature configurations.</returns>
        private static Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
            V27.Model.WebClientFeatureConfiguration previous,
            V27.Model.GroupChatAdaptorConfiguration previousGroupChatAdaptorConfiguration)
        {
            // Only the authentication method, the theme, the view and the certificate need
            // conversion. The rest are copied as they are.
            Model.WebAuthenticationMethod? authenticationMethod =
                UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
            int? chatRoomUserLimit = previous.ChatRoomUserLimit;
            string exampleUserName = previous.ExampleUserName;
            int? savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            int? longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            string defaultUserName = previous.DefaultUserName;
            bool? useSingleSignOn = previous.UseSso;
            string helpUrl = previous.HelpUrl;
            string splashScreenUrl = previous.SplashScreenUrl;
            string productName = previous.ProductName;
            string platformName = previous.PlatformName;
            bool? useHttps = previous.UseHttps;
            int? port = previous.Port;
            Model.CertificateSearchCriteria httpsCertificate = 
                UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? enableThreading = previous.EnableThreading;
            bool? enableProfilePictures = previous.EnableProfilePictures;
            bool? enableVersionSwitching = previous.EnableVersionSwitching;
            // The old value is stored in seconds, and it is passed on without any change of units.
            int? sessionTimeout = previous.SessionTimeoutInSeconds;
            string welcomeMessageText = previous.WelcomeMessageText;
            string welcomeMessageLink = previous.WelcomeMessageLink;
            Model.WebClientTheme? theme = UpgradeWebClientTheme(previous.Theme);
            Model.WebClientView? view = UpgradeWebClientView(previous.View);
            // The add-in settings move from the adaptor section into the web client feature in the
            // new layout. That is why this method also takes the previous adaptor configuration,
            // and the adaptor upgrade does not carry them over.
            bool? areAddinsEnabled = previousGroupChatAdaptorConfiguration.AreAddinsEnabled;
            // The rewrite rules dictionary is handed to the new model as the same instance, not
            // rebuilt entry by entry.
            IDictionary<string, string> addinRewriteRules = previousGroupChatAdaptorConfiguration.AddinRewriteRules;

            return new Model.WebClientFeatureConfiguration(
                authenticationMethod,
                chatRoomUserLimit,
                exampleUserName,
                savePreferenceIntervalInSeconds,
                longPollingTimeoutInSeconds,
                defaultUserName,
                useSingleSignOn,
                helpUrl,
                splashScreenUrl,
                productName,
                platformName,
                useHttps,
                port,
                httpsCertificate,
                enableThreading,
                enableProfilePictures,
                enableVersionSwitching,
                sessionTimeout,
                welcomeMessageText,
                welcomeMessageLink,
                theme,
                view,
                areAddinsEnabled,
                addinRewriteRules);
        }

        /// <summary>
        ///     Attempts to convert a previous web authentication method into its current version.
        /// </summary>
        /// <param name="authenticationMethod">The web authentication method to convert.</param>
        /// <returns>The current version of the web authentication method.</returns>
        private static Model.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(
            V27.Model.WebAuthenticationMethod? authenticationMethod)
        {
            Model.WebAuthenticationMethod? upgraded;

            // A null input stays null, so an unset setting remains unset after the upgrade. Any
            // value not listed, such as an integer cast into the enum, throws, and that throw is
            // reported as UnrecognizedValue.
            switch (authenticationMethod)
            {
                case null:
                    upgraded = null;
                    break;
                case V27.Model.WebAuthenticationMethod.Ntlm:
                    upgraded = Model.WebAuthenticationMethod.Ntlm;
                    break;
                case V27.Model.WebAuthenticationMethod.Windows:
                    upgraded = Model.WebAuthenticationMethod.Windows;
                    break;
                default:
                    string message = $"Cannot upgrade unknown web authentication method '{authenticationMethod}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous logging level into its current version.
        /// </summary>
        /// <param name="loggingLevel">The logging level to convert.</param>
        /// <returns>The current version of the logging level.</returns>
        private static Model.LoggingLevel? UpgradeLoggingLevel(V27.Model.LoggingLevel? loggingLevel)
        {
            Model.LoggingLevel? upgraded;

            // Each of the four levels maps to the level of the same name. A null input stays null,
            // and any other value throws.
            switch (loggingLevel)
            {
                case null:
                    upgraded = null;
                    break;
                case V27.Model.LoggingLevel.Error:
                    upgraded = Model.LoggingLevel.Error;
                    break;
                case V27.Model.LoggingLevel.Info:
                    upgraded = Model.LoggingLevel.Info;
                    break;
                case V27.Model.LoggingLevel.Verbose:
                    upgraded = Model.LoggingLevel.Verbose;
                    break;
                case V27.Model.LoggingLevel.Warning:
                    upgraded = Model.LoggingLevel.Warning;
                    break;
                default:
                    string message = $"Cannot upgrade unknown logging level '{loggingLevel}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous adaptor type into its current version.
        /// </summary>
        /// <param name="adaptorType">The adaptor type to convert.</param>
        /// <returns>The current version of the adaptor type.</returns>
        private static Model.AdaptorType? UpgradeAdaptorType(V27.Model.AdaptorType? adaptorType)
        {
            Model.AdaptorType? upgraded;

            switch (adaptorType)
            {
                case null:
                    upgraded = null;
                    break;
                case V27.Model.AdaptorType.GroupChat:
                    // The old GroupChat adaptor type is renamed to Lync in the new model. A stored
                    // GroupChat value therefore comes out as Lync, while MindAlign keeps its name.
                    upgraded = Model.AdaptorType.Lync;
                    break;
                case V27.Model.AdaptorType.MindAlign:
                    upgraded = Model.AdaptorType.MindAlign;
                    break;
                default:
                    string message = $"Cannot upgrade unknown adaptor type '{adaptorType}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous OCS server version into its current version.
        /// </summary>
        /// <param name="ocsServerVersion">The OCS server version to convert.</param>
        /// <returns>The current version of the OCS server version.</returns>
        private static Model.UcmaServerVersion? UpgradeOcsServerVersion(V27.Model.OcsServerVersion? ocsServerVersion)
        {
            Model.UcmaServerVersion? upgraded;

            switch (ocsServerVersion)
            {
                case null:
                    upgraded = null;
                    break;
                // Both old server versions collapse into the single Ocs2007R2 value, so this
                // upgrade cannot be reversed. A stored R2 and a stored R2Qfe1 both come
                // out as Ocs2007R2.
                case V27.Model.OcsServerVersion.R2:
                case V27.Model.OcsServerVersion.R2Qfe1:
                    upgraded = Model.UcmaServerVersion.Ocs2007R2;
                    break;
                default:
                    string message = $"Cannot upgrade unknown OCS server version '{ocsServerVersion}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous transport type into its current version.
        /// </summary>
        /// <param name="transportType">The transport type to convert.</param>
        /// <returns>The current version of the transport type.</returns>
        private static Model.TransportType? UpgradeTransportType(V27.Model.TransportType? transportType)
        {
            Model.TransportType? upgraded;

            // Only Tcp and Tls are carried over. A null input stays null, and any other value
            // throws.
            switch (transportType)
            {
                case null:
                    upgraded = null;
                    break;
                case V27.Model.TransportType.Tcp:
                    upgraded = Model.TransportType.Tcp;
                    break;
                case V27.Model.TransportType.Tls:
                    upgraded = Model.TransportType.Tls;
                    break;
                default:
                    string message = $"Cannot upgrade unknown transport type '{transportType}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous SIP authentication protocol into its current version.
        /// </summary>
        /// <param name="sipAuthenticationProtocol">The SIP authentication protocol to convert.</param>
        /// <returns>The current version of the SIP authentication protocol.</returns>
        private static Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V27.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            Model.SipAuthenticationProtocol? upgraded;

            // Only Kerberos and Ntlm are carried over. A null input stays null, and any other
            // value throws.
            switch (sipAuthenticationProtocol)
            {
                case null:
                    upgraded = null;
                    break;
                case V27.Model.SipAuthenticationProtocol.Kerberos:
                    upgraded = Model.SipAuthenticationProtocol.Kerberos;
                    break;
                case V27.Model.SipAuthenticationProtocol.Ntlm:
                    upgraded = Model.SipAuthenticationProtocol.Ntlm;
                    break;
                default:
                    string message = $"Cannot upgrade unknown SIP authentication protocol" +
                        $" '{sipAuthenticationProtocol}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous certificate search criteria into its current version.
        /// </summary>
        /// <param name="certificateSearchCriteria">The certificate search criteria to convert.</param>
        /// <returns>The current version of the certificate search criteria.</returns>
        private static Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            V27.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            // A missing certificate stays null. Otherwise all four search fields are copied over
            // unchanged.
            return certificateSearchCriteria == null
                ? null
                : new Model.CertificateSearchCriteria
                (
                    certificateSearchCriteria.FindValue,
                    certificateSearchCriteria.FindType,
                    certificateSearchCriteria.StoreLocation,
                    certificateSearchCriteria.StoreName
                );
        }

        /// <summary>
        ///     Attempts to convert a previous Foundation API authentication method into its current version.
        /// </summary>
        /// <param name="foundationApiAuthenticationMethod">The Foundation API authentication method to convert.</param>
        /// <returns>The current version of the Foundation API authentication method.</returns>
        private static Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(
            V27.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            Model.FoundationApiAuthenticationMethod? upgraded;

            // Manual, Ntlm and Windows map to the values of the same names. A null input stays
            // null, and any other value throws.
            switch (foundationApiAuthenticationMethod)
            {
                case null:
                    upgraded = null;
                    break;
                case V27.Model.FoundationApiAuthenticationMethod.Manual:
                    upgraded = Model.FoundationApiAuthenticationMethod.Manual;
                    break;
                case V27.Model.FoundationApiAuthenticationMethod.Ntlm:
                    upgraded = Model.FoundationApiAuthenticationMethod.Ntlm;
                    break;
                case V27.Model.FoundationApiAuthenticationMethod.Windows:
                    upgraded = Model.FoundationApiAuthenticationMethod.Windows;
                    break;
                default:
                    string message = $"Cannot upgrade unknown Foundation API authentication method" +
                        $" '{foundationApiAuthenticationMethod}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous Mobile Chat platform identifier into its current version.
        /// </summary>
        /// <param name="mobileChatPlatformIdentifier">The Mobile Chat platform identifier to convert.</param>
        /// <returns>The current version of the Mobile Chat platform identifier.</returns>
        private static Model.MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(
            V27.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            Model.MobileChatPlatformIdentifier upgraded;

            // The identifier is not nullable, so there is no null case. Every value other than
            // Apple or BlackBerry throws.
            switch (mobileChatPlatformIdentifier)
            {
                case V27.Model.MobileChatPlatformIdentifier.Apple:
                    upgraded = Model.MobileChatPlatformIdentifier.Apple;
                    break;
                case V27.Model.MobileChatPlatformIdentifier.BlackBerry:
                    upgraded = Model.MobileChatPlatformIdentifier.BlackBerry;
                    break;
                default:
                    string message = $"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous web client theme into its current version.
        /// </summary>
        /// <param name="webClientTheme">The web client theme to convert.</param>
        /// <returns>The current version of the web client theme.</returns>
        private static Model.WebClientTheme? UpgradeWebClientTheme(V27.Model.WebClientTheme? webClientTheme)
        {
            Model.WebClientTheme? upgraded;

            // Only the Classic and Lync themes are carried over. A null input stays null, and any
            // other value throws.
            switch (webClientTheme)
            {
                case null:
                    upgraded = null;
                    break;
                case V27.Model.WebClientTheme.Classic:
                    upgraded = Model.WebClientTheme.Classic;
                    break;
                case V27.Model.WebClientTheme.Lync:
                    upgraded = Model.WebClientTheme.Lync;
                    break;
                default:
                    string message = $"Cannot upgrade unknown web client theme '{webClientTheme}'.";
                    throw new ArgumentException(message);
            }

            return upgraded;
        }

        /// <summary>
        ///     Attempts to convert a previous web client view into its current version.
        /// </summary>
        /// <param name="webClientView">The web client view to convert.</param>
        /// <returns>The current version of the web client view.</returns>
        private static Model.WebClientView? UpgradeWebClientView(V27.Model.WebClientView? webClientView)
        {
            Model.WebClientView? converted;

            // Only the Classic and Streams views are carried over. A null input stays null, and
            // any other value throws.
            switch (webClientView)
            {
                case null:
                    converted = null;
                    break;
                case V27.Model.WebClientView.Classic:
                    converted = Model.WebClientView.Classic;
                    break;
                case V27.Model.WebClientView.Streams:
                    converted = Model.WebClientView.Streams;
                    break;
                default:
                    string message = $"Cannot convert unknown web client view '{webClientView}'.";
                    throw new ArgumentException(message);
            }

            return converted;
        }
    }
}
