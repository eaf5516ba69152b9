namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Common.Data;
    using Model;
    using V161 = ManagementTool.Persistence.Configuration.V161.Model;

    /// <summary>
    /// An <see cref="IUpgrader{TPrevious,TCurrent}"/> that upgrades configurations from version 161 to
    /// version 162.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V161.ConfigurationBundle, ConfigurationBundle>
    {
        /// <summary>
        /// Upgrades the previous data model to the current data model asynchronously.
        /// </summary>
        /// <param name="previous">
        /// The previous data model.
        /// </param>
        /// <returns>
        /// A <see cref="Task{TResult}"/> that completes with the upgraded data model.
        /// </returns>
        /// <exception cref="DataUpgradeException{TReason}">
        /// Thrown if there is a failure while upgrading.
        /// </exception>
        public Task<ConfigurationBundle> UpgradeAsync(V161.ConfigurationBundle previous)
        {
            try
            {
                // If previous is null, reading previous.General throws NullReferenceException
                // here, which the general catch below reports as Unknown rather than
                // UnrecognizedValue.
                var general = UpgradeGeneralConfiguration(previous.General);
                // A null section in previous fails the same way, because every section helper
                // reads members of its argument without a null check.
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePointFeature = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                var addIns = UpgradeAddinsConfiguration(previous.AddIns);

                // The constructor takes the sections in a different order from the one used to
                // read them (the Foundation API section comes first). Each argument has its own
                // type, so a swap between sections is caught at compile time.
                var current = new ConfigurationBundle(
                    foundationApiFeature,
                    general,
                    ucmaAdaptor,
                    mobileChatFeature,
                    sharePointFeature,
                    webClientFeature,
                    addIns);

                // The upgrade runs synchronously. Because the method is not marked async, the
                // wrapped exception is thrown straight to the caller instead of being stored in a
                // faulted task.
                return Task.FromResult(current);
            }
            catch (ArgumentException ex)
            {
                // This catch must stay above the general Exception catch, since C# picks the first
                // matching clause. ArgumentNullException and ArgumentOutOfRangeException derive
                // from ArgumentException, so a constructor that throws either of them is also
                // reported as UnrecognizedValue.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, " +
                        "see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception ex)
            {
                // Anything that is not an ArgumentException lands here, so callers can tell an
                // unmappable option value apart from other failures by the Reason.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, " +
                        "see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Upgrades the <see cref="V161.GeneralConfiguration"/>.
        /// </summary>
        /// <param name="previous">
        /// The previous general configuration model.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="GeneralConfiguration"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a difference in the set of current options versus the previous options cannot be
        /// mapped onto some value for an added option.
        /// </exception>
        private static GeneralConfiguration UpgradeGeneralConfiguration(V161.GeneralConfiguration previous)
        {
            string logFileLocation = previous.LogFileLocation;
            LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            int? infoServicePort = previous.InfoServicePort;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
            bool? isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            int? maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            string licenseToken = previous.LicenseToken;

            // Several arguments are int? or bool? and sit next to others of the same type.
            // Swapping two of them would still compile and would move a value silently, so check
            // this order against the constructor when parameters change.
            var current = new GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                infoServicePort,
                maximumConcurrentDownloads,
                maximumConcurrentUploads,
                maximumUploadFileSizeInKb,
                isInstantMessagingDisabled,
                isComposingStateEnabled,
                maximumMessageLength,
                maximumStoryLength,
                licenseToken);

            return current;
        }

        /// <summary>
        /// Upgrades the <see cref="V161.UcmaAdaptorConfiguration"/>.
        /// </summary>
        /// <param name="previous">
        /// The previous UCMA adaptor configuration model.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="UcmaAdaptorConfiguration"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a difference in the set of current options versus the previous options cannot be
        /// mapped onto some value for an added option.
        /// </exception>
        private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(
            V161.UcmaAdaptorConfiguration previous)
        {
            bool? isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            string autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            string ucmaServerName = previous.ServerName;
            int? ucmaServerPort = previous.ServerPort;
            // This throws ArgumentException for a server version with no mapping, which stops the
            // upgrade of the whole bundle.
            UcmaServerVersion? ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            bool? isDebugTransportSecure = previous.IsDebugTransportSecure;
            string lookupServerAddress = previous.LookupServerAddress;
            bool? groupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            SipAuthenticationProtocol? sipAuthenticationProtocol = UpgradeSipAuthenticationProtocol(
                previous.DebugAuthenticationProtocol);
            bool? isDebugEnabled = previous.IsDebugEnabled;
            // The certificate is rebuilt field by field, and a null certificate stays null.
            CertificateSearchCriteria ucmaCertificateSearchCriteria = UpgradeCertificateSearchCriteria(
                previous.Certificate);
            int? ucmaListenPort = previous.ListenPort;
            bool? isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            string activeDirectoryForestName = previous.ActiveDirectoryForestName;
            string activeDirectoryServerName = previous.ActiveDirectoryServerName;
            bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            int? activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            bool? useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            string activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
            string activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
            string localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
            bool? groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            string activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
            bool? isActiveDirectoryRestrictByGroupMembershipEnabled =
                previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            string activeDirectoryRestrictedGroupDistinguishedName =
                previous.ActiveDirectoryRestrictedGroupDistinguishedName;

            // The argument before isDebugEnabled is a literal null. The upgraded setting therefore
            // has no value from the previous model and is left unset. Many neighbouring arguments
            // share a type (string, bool?, int?), so their order is not checked by the compiler.
            var current = new UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled,
                autoProvisioningApplicationId,
                ucmaServerVersion,
                ucmaServerName,
                ucmaServerPort,
                ucmaListenPort,
                ucmaCertificateSearchCriteria,
                groupChatAutoProvisioningEnabled,
                lookupServerAddress,
                isActiveDirectoryAutodiscoveryEnabled,
                activeDirectoryForestName,
                activeDirectoryServerName,
                useDefaultActiveDirectoryServerPort,
                activeDirectoryServerPort,
                useDefaultActiveDirectoryNamingContext,
                activeDirectoryNamingContext,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                isActiveDirectoryRestrictByGroupMembershipEnabled,
                activeDirectoryRestrictedGroupDistinguishedName,
                localPreferencesRepositoryDirectory,
                null,
                isDebugEnabled,
                isDebugTransportSecure,
                sipAuthenticationProtocol,
                groupChatSdkLoggingEnabled);
            return current;
        }

        /// <summary>
        /// Upgrades the <see cref="V161.FoundationApiFeatureConfiguration"/>.
        /// </summary>
        /// <param name="previous">
        /// The previous Foundation API feature configuration model.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="FoundationApiFeatureConfiguration"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a difference in the set of current options versus the previous options cannot be
        /// mapped onto some value for an added option.
        /// </exception>
        private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(
            V161.FoundationApiFeatureConfiguration previous)
        {
            // The super user and encryption key are passed through unchanged. Only the
            // authentication method and the certificate go through mapping helpers that can return
            // null or throw.
            var current = new FoundationApiFeatureConfiguration(
                previous.SuperUser,
                UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod),
                previous.Port,
                UpgradeCertificateSearchCriteria(previous.HttpsCertificate),
                previous.UseHttps,
                previous.EncryptionKey);
            return current;
        }

        /// <summary>
        /// Upgrades the <see cref="V161.MobileChatFeatureConfiguration"/>.
        /// </summary>
        /// <param name="previous">
        /// The previous Mobile Chat feature configuration model.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="MobileChatFeatureConfiguration"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a difference in the set of current options versus the previous options cannot be
        /// mapped onto some value for an added option.
        /// </exception>
        private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
            V161.MobileChatFeatureConfiguration previous)
        {
            string hostName = previous.Hostname;
            int? socketServerPort = previous.SocketServerPort;
            string fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            int? sessionServicePort = previous.SessionServicePort;
            bool? isSocketSecure = previous.SocketServerSecurityEnabled;
            int? identificationServicePort = previous.IdentificationServicePort;
            CertificateSearchCriteria socketServerCertificate =
                UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            CertificateSearchCriteria sessionServiceCertificate =
                UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            bool? isIdentificationServiceSecure = previous.IdentificationServiceSecurityEnabled;
            CertificateSearchCriteria identificationServiceCertificate = UpgradeCertificateSearchCriteria(
                previous.IdentificationServiceCertificate);
            bool? sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            // The previous flag is copied unchanged into the value passed as the long-polling
            // argument. Its true or false meaning is kept exactly as it was stored.
            bool? isAppTunnelLongpollingEnabled = previous.IsAppTunnelLongpollingEnabled;
            // A null list stays null and an empty list becomes an empty list. One unknown platform
            // throws ArgumentException, which fails the whole upgrade rather than dropping that
            // entry.
            var supportedPlatforms = previous.SupportedPlatforms
                ?.Select(UpgradeMobileChatPlatformIdentifier)
                .Where((identifier) => identifier != null)
                .Select((identifier) => identifier.Value)
                .ToList();
            // The previous APNs certificate, hostname and port are carried over as they are, with
            // no change of value.
            CertificateSearchCriteria apnsCertificate =
                UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;
            string blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
            BlackBerryPushConnectionType? blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(
                previous.BlackBerry10PushConnectionType);
            string androidPushServiceUrl = previous.AndroidPushServiceUrl;
            bool? isPoolingEnabled = previous.PoolingEnabled;
            string poolingConnectionString = previous.PoolingConnectionString;
            bool? isSessionExpirationEnabled = previous.SessionExpirationEnabled;
            int? sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            bool? isSessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
            bool? copyPasteDisabled = previous.CopyPasteDisabled;
            bool? notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;

            // This option has no counterpart in the previous model. Every upgraded configuration
            // starts with it set to false.
            const bool notificationConversationInformationDisabled = false;

            // The argument order differs from the order of the locals above, for example
            // identificationServicePort comes before sessionServicePort. Match each position to
            // the constructor rather than to the reads.
            var current = new MobileChatFeatureConfiguration(
                hostName,
                socketServerPort,
                fileServerProxyBaseUrl,
                identificationServicePort,
                sessionServicePort,
                isSocketSecure,
                socketServerCertificate,
                isIdentificationServiceSecure,
                identificationServiceCertificate,
                sessionServiceOverrideConfiguration,
                isSessionServiceSecurityEnabled,
                sessionServiceCertificate,
                blackBerry10MdsPushServiceUrl,
                supportedPlatforms,
                apnsCertificate,
                apnsHostname,
                apnsPort,
                isAppTunnelLongpollingEnabled,
                blackBerry10PushConnectionType,
                androidPushServiceUrl,
                isPoolingEnabled,
                poolingConnectionString,
                isSessionExpirationEnabled,
                sessionExpirationTimeoutInterval,
                copyPasteDisabled,
                notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled);
            return current;
        }

        /// <summary>
        /// Upgrades the <see cref="V161.SharePointFeatureConfiguration"/>.
        /// </summary>
        /// <param name="previous">
        /// The previous SharePoint feature configuration model.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="SharePointFeatureConfiguration"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a difference in the set of current options versus the previous options cannot be
        /// mapped onto some value for an added option.
        /// </exception>
        private static SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(
            V161.SharePointFeatureConfiguration previous)
        {
            // AuthorizedHosts is passed on as the same reference, so the new model shares that
            // instance with the previous one.
            var current = new SharePointFeatureConfiguration(
                previous.Port,
                UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate),
                previous.AuthorizedHosts);
            return current;
        }

        /// <summary>
        /// Upgrades the <see cref="V161.WebClientFeatureConfiguration"/>.
        /// </summary>
        /// <param name="previous">
        /// The previous web client feature configuration model.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="WebClientFeatureConfiguration"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a difference in the set of current options versus the previous options cannot be
        /// mapped onto some value for an added option.
        /// </exception>
        private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
            V161.WebClientFeatureConfiguration previous)
        {
            // The string, int? and bool? arguments here are positional and several share a type.
            // When WebClientFeatureConfiguration gains or reorders parameters, check this list
            // against it.
            var current = new WebClientFeatureConfiguration(
                UpgradeWebAuthenticationMethod(previous.AuthenticationMethod),
                previous.ChatRoomUserLimit,
                previous.ExampleUserName,
                previous.SavePreferenceIntervalInSeconds,
                previous.LongPollingTimeoutInSeconds,
                previous.DefaultUserName,
                previous.UseSso,
                previous.HelpUrl,
                previous.SplashScreenUrl,
                previous.ProductName,
                previous.PlatformName,
                previous.UseHttps,
                previous.Port,
                UpgradeCertificateSearchCriteria(previous.HttpsCertificate),
                previous.EnableThreading,
                previous.EnableProfilePictures,
                previous.EnableVersionSwitching,
                previous.SessionTimeoutInSeconds,
                previous.WelcomeMessageText,
                previous.WelcomeMessageLink,
                UpgradeWebClientTheme(previous.Theme),
                UpgradeWebClientView(previous.View),
                previous.LogoutWhenIdle,
                previous.IdleTimeout);
            return current;
        }

        /// <summary>
        /// Upgrades the <see cref="V161.AddInsConfiguration"/>.
        /// </summary>
        /// <param name="previous">
        /// The previous add ins configuration model.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="AddInsConfiguration"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a difference in the set of current options versus the previous options cannot be
        /// mapped onto some value for an added option.
        /// </exception>
        private static AddInsConfiguration UpgradeAddinsConfiguration(
            V161.AddInsConfiguration previous)
        {
            // AddinRewriteRules is handed over as the same reference, not rebuilt item by item.
            var current = new AddInsConfiguration(
                previous.AreAddinsEnabled,
                previous.AddinRewriteRules);
            return current;
        }

        /// <summary>
        /// Upgrades the <see cref="V161.WebAuthenticationMethod"/>.
        /// </summary>
        /// <param name="authenticationMethod">
        /// The previous form authentication method; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="WebAuthenticationMethod"/> or null if authenticationMethod was null.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if authenticationMethod is unrecognized.
        /// </exception>
        private static WebAuthenticationMethod? UpgradeWebAuthenticationMethod(
            V161.WebAuthenticationMethod? authenticationMethod)
        {
            // Null means the option was never set. It passes through as null and is not treated as
            // an error.
            if (authenticationMethod == null)
            {
                return null;
            }

            // The switch compares the nullable value with each constant. An integer that no named
            // member has, for example one cast from stored data, matches no case and falls through
            // to the throw.
            switch (authenticationMethod)
            {
                case V161.WebAuthenticationMethod.Ntlm:
                    return WebAuthenticationMethod.Ntlm;
                case V161.WebAuthenticationMethod.Windows:
                    return WebAuthenticationMethod.Windows;
            }

            // The ArgumentException is turned into UnrecognizedValue by UpgradeAsync. Adding a
            // member to the previous enum without a case here makes that value fail the upgrade.
            throw new ArgumentException(
                $"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
        }

        /// <summary>
        /// Upgrades the <see cref="V161.LoggingLevel"/>.
        /// </summary>
        /// <param name="loggingLevel">
        /// The previous logging level; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="LoggingLevel"/> or null if loggingLevel was null.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if loggingLevel is unrecognized.
        /// </exception>
        private static LoggingLevel? UpgradeLoggingLevel(V161.LoggingLevel? loggingLevel)
        {
            // A missing logging level stays missing. Whoever reads the configuration later applies
            // any default.
            if (loggingLevel == null)
            {
                return null;
            }

            // The members are matched by name, not by number, so the two enums may use different
            // underlying values.
            switch (loggingLevel)
            {
                case V161.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case V161.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case V161.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case V161.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
            }

            // Reaching this line means the value matched none of the four known levels.
            throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
        }

        /// <summary>
        /// Upgrades the <see cref="V161.UcmaServerVersion"/>.
        /// </summary>
        /// <param name="ucmaServerVersion">
        /// The previous UCMA server version; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="UcmaServerVersion"/> or null if ucmaServerVersion was null.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if ucmaServerVersion is unrecognized.
        /// </exception>
        private static UcmaServerVersion? UpgradeUcmaServerVersion(V161.UcmaServerVersion? ucmaServerVersion)
        {
            // Null is passed through, so an unset server version stays unset after the upgrade.
            if (ucmaServerVersion == null)
            {
                return null;
            }

            // Each previous member maps to the member of the same name. A value defined only in
            // the new enum cannot come from this path.
            switch (ucmaServerVersion)
            {
                case V161.UcmaServerVersion.Ocs2007R2:
                    return UcmaServerVersion.Ocs2007R2;
                case V161.UcmaServerVersion.Lync2010:
                    return UcmaServerVersion.Lync2010;
                case V161.UcmaServerVersion.Lync2013:
                    return UcmaServerVersion.Lync2013;
                case V161.UcmaServerVersion.SkypeForBusiness2015:
                    return UcmaServerVersion.SkypeForBusiness2015;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
        }

        /// <summary>
        /// Upgrades the <see cref="V161.SipAuthenticationProtocol"/>.
        /// </summary>
        /// <param name="sipAuthenticationProtocol">
        /// The previous SIP authentication protocol; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="SipAuthenticationProtocol"/> or null if sipAuthenticationProtocol was null.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if sipAuthenticationProtocol is unrecognized.
        /// </exception>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V161.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            // This value comes from the previous DebugAuthenticationProtocol field, and null stays
            // null.
            if (sipAuthenticationProtocol == null)
            {
                return null;
            }

            switch (sipAuthenticationProtocol)
            {
                case V161.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case V161.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
        }

        /// <summary>
        /// Upgrades the <see cref="V161.BlackBerryPushConnectionType"/>.
        /// </summary>
        /// <param name="blackBerryPushConnectionType">
        /// The previous BlackBerry push connection type; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="BlackBerryPushConnectionType"/> or null if blackBerryPushConnectionType was
        /// null.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if blackBerryPushConnectionType is unrecognized.
        /// </exception>
        private static BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(
            V161.BlackBerryPushConnectionType? blackBerryPushConnectionType)
        {
            // Null is returned unchanged. Only non-null values that match no case reach the throw.
            if (blackBerryPushConnectionType == null)
            {
                return null;
            }

            switch (blackBerryPushConnectionType)
            {
                case V161.BlackBerryPushConnectionType.Bes:
                    return BlackBerryPushConnectionType.Bes;
                case V161.BlackBerryPushConnectionType.Bis:
                    return BlackBerryPushConnectionType.Bis;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
        }

        /// <summary>
        /// Upgrades the <see cref="V161.CertificateSearchCriteria"/>.
        /// </summary>
        /// <param name="certificateSearchCriteria">
        /// The previous certificate search criteria; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="CertificateSearchCriteria"/> or null if certificateSearchCriteria was null.
        /// </returns>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            V161.CertificateSearchCriteria certificateSearchCriteria)
        {
            // A missing certificate stays null. No default search criteria are created.
            if (certificateSearchCriteria == null)
            {
                return null;
            }

            // The four criteria values are passed on unchanged. This helper never throws for
            // unknown values, so it cannot cause UnrecognizedValue.
            return new CertificateSearchCriteria(
                certificateSearchCriteria.FindValue,
                certificateSearchCriteria.FindType,
                certificateSearchCriteria.StoreLocation,
                certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Upgrades the <see cref="V161.FoundationApiAuthenticationMethod"/>.
        /// </summary>
        /// <param name="foundationApiAuthenticationMethod">
        /// The previous Foundation API authentication method; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="FoundationApiAuthenticationMethod"/> or null if
        /// foundationApiAuthenticationMethod was null.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if foundationApiAuthenticationMethod is unrecognized.
        /// </exception>
        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(
            V161.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            // A null authentication method stays null in the new Foundation API section.
            if (foundationApiAuthenticationMethod == null)
            {
                return null;
            }

            // Manual, Ntlm and Windows are the only values accepted. Any other value throws.
            switch (foundationApiAuthenticationMethod)
            {
                case V161.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case V161.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case V161.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown Foundation API authentication method " +
                    $"'{foundationApiAuthenticationMethod}'.");
        }

        /// <summary>
        /// Upgrades the <see cref="V161.MobileChatPlatformIdentifier"/>.
        /// </summary>
        /// <param name="mobileChatPlatformIdentifier">
        /// The previous Mobile Chat platform.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="MobileChatPlatformIdentifier"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if mobileChatPlatformIdentifier is unrecognized.
        /// </exception>
        private static MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(
            V161.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            // This parameter is not nullable, because nulls cannot occur inside the list being
            // mapped. The nullable return type only fits the filter in
            // UpgradeMobileChatFeatureConfiguration.
            switch (mobileChatPlatformIdentifier)
            {
                case V161.MobileChatPlatformIdentifier.Android:
                    return MobileChatPlatformIdentifier.Android;
                case V161.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;
                case V161.MobileChatPlatformIdentifier.BlackBerry10:
                    return MobileChatPlatformIdentifier.BlackBerry10;
            }

            // Thrown for a platform value that has no case. This fails the whole mobile section
            // and with it the bundle.
            throw new ArgumentException(
                $"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
        }

        /// <summary>
        /// Upgrades the <see cref="V161.WebClientTheme"/>.
        /// </summary>
        /// <param name="webClientTheme">
        /// The previous web client theme; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="WebClientTheme"/> or null if webClientTheme was null.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if webClientTheme is unrecognized.
        /// </exception>
        private static WebClientTheme? UpgradeWebClientTheme(V161.WebClientTheme? webClientTheme)
        {
            // An unset theme stays unset.
            if (webClientTheme == null)
            {
                return null;
            }

            // Only Classic and Lync are mapped. Any other stored value fails the upgrade.
            switch (webClientTheme)
            {
                case V161.WebClientTheme.Classic:
                    return WebClientTheme.Classic;
                case V161.WebClientTheme.Lync:
                    return WebClientTheme.Lync;
            }

            throw new ArgumentException(
                $"Cannot upgrade unknown web client theme '{webClientTheme}'.");
        }

        /// <summary>
        /// Upgrades the <see cref="V161.WebClientView"/>.
        /// </summary>
        /// <param name="webClientView">
        /// The previous web client view; can be null.
        /// </param>
        /// <returns>
        /// The upgraded <see cref="WebClientView"/> or null if webClientView was null.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if webClientView is unrecognized.
        /// </exception>
        private static WebClientView? UpgradeWebClientView(V161.WebClientView? webClientView)
        {
            // An unset view stays unset.
            if (webClientView == null)
            {
                return null;
            }

            switch (webClientView)
            {
                case V161.WebClientView.Classic:
                    return WebClientView.Classic;
                case V161.WebClientView.Streams:
                    return WebClientView.Streams;
            }

            // The message says "convert" where the others say "upgrade". The failure is still
            // reported as UnrecognizedValue.
            throw new ArgumentException(
                $"Cannot convert unknown web client view '{webClientView}'.");
        }
    }
}
