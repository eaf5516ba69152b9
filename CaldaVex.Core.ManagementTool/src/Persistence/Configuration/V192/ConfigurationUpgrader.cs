/*
 * Converts a V188 configuration bundle into the V192 model by rebuilding each section field by
 * field. UpgradeAsync calls one static helper per section. Each helper copies plain values
 * unchanged and passes enum values, certificate criteria and lists to smaller mapping helpers.
 * Those mappers keep null as null and throw ArgumentException for any enum value they do not list,
 * which UpgradeAsync turns into a DataUpgradeException marked UnrecognizedValue; any other
 * exception is marked Unknown. The group aliases section is not read from the old bundle but is
 * created with fixed values, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192
{
    /// <summary>
    /// Has no fields, and every helper is static and reads only its argument, so one instance can
    /// upgrade any number of bundles without calls affecting each other.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V188.Model.ConfigurationBundle, Model.ConfigurationBundle>
    {
        /// <summary>
        /// Does all its work synchronously and wraps the finished bundle with Task.FromResult.
        /// Because the method is not marked async, a DataUpgradeException is thrown directly to the
        /// caller at the moment UpgradeAsync is invoked, rather than being stored in a faulted
        /// task. A null previous fails on the first property read and is reported as Unknown.
        /// </summary>
        public Task<Model.ConfigurationBundle> UpgradeAsync(V188.Model.ConfigurationBundle previous)
        {
            try
            {
                // Sections are upgraded one after another, and the first helper that throws stops
                // the rest, so no partial bundle is ever returned. A null section on previous
                // causes a NullReferenceException inside its helper, which the general catch
                // reports as Unknown.
                Model.GeneralConfiguration general = UpgradeGeneralConfiguration(previous.General);
                Model.UcmaAdaptorConfiguration ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                Model.FoundationApiFeatureConfiguration foundationApiFeature =
                    UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                Model.MobileChatFeatureConfiguration mobileChatFeature =
                    UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                Model.WebClientFeatureConfiguration webClientFeature =
                    UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                Model.AddInsConfiguration addIns = UpgradeAddinsConfiguration(previous.AddIns);
                Model.CallRoutingConfiguration callRouting = UpgradeCallRoutingConfiguration(previous.CallRouting);
                // Not derived from previous: every upgraded bundle gets the same fixed values for
                // this section, with the flag set to true and the string left empty.
                var groupAliases = new Model.GroupAliasesConfiguration(true, string.Empty);
                // The constructor takes the Foundation API section first, not general, so keep the
                // argument positions in step with the constructor rather than with the order the
                // sections are upgraded above.
                var configuration = new Model.ConfigurationBundle(foundationApiFeature,
                    general, ucmaAdaptor, mobileChatFeature, webClientFeature, addIns, callRouting, groupAliases);
                return Task.FromResult(configuration);
            }
            catch (ArgumentException exception)
            {
                // ArgumentException covers the mappers' own throws and also ArgumentNullException,
                // which Any or Select raise when handed a null collection, so both end up as
                // UnrecognizedValue. This clause has to stay ahead of the general one, because a
                // catch for Exception would otherwise take every failure.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    exception,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception exception)
            {
                // Anything else, such as a NullReferenceException from a missing section, is
                // wrapped with the original as the inner exception and the reason Unknown.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    exception,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies the general section, converting only the logging level and the two modality
        /// lists; every other value, including nulls, is passed through unchanged.
        /// </summary>
        private static Model.GeneralConfiguration UpgradeGeneralConfiguration(
            V188.Model.GeneralConfiguration previous)
        {
            string logFileLocation = previous.LogFileLocation;
            // A null level stays null; a level the mapper does not list throws ArgumentException
            // here, which is inside UpgradeAsync's try.
            Model.LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            int? infoServicePort = previous.InfoServicePort;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
            // Select is deferred, so each identifier is mapped only when the resulting sequence is
            // enumerated, not at this line. Select does check its source straight away, though, so
            // a null list throws ArgumentNullException here.
            IEnumerable<Model.AdminConfigurableModalitiesIdentifier> adminConfigurableModalities =
                previous.AdminConfigurableModalities.Select(UpgradeSupportedModalitiesIdentifier);
            // The V188 OptionalModalities list becomes the user configurable modalities. Only
            // GroupChat and InstantMessaging map, and like the list above this one is deferred
            // until it is enumerated.
            IEnumerable<Model.UserConfigurableModalitiesIdentifier> userConfigurableModalities =
                previous.OptionalModalities.Select(UpgradeUserConfigurableModalitiesIdentifier);
            int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            int? maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            string licenseToken = previous.LicenseToken;
            bool? isHttpProxyEnabled = previous.IsHttpProxyEnabled;
            bool? useSystemDefaultProxy = previous.UseSystemDefaultProxy;
            string proxyAddress = previous.ProxyAddress;
            // The same list reference is handed on; it is not copied at this point.
            IEnumerable<string> proxyBypassList = previous.ProxyBypassList;
            bool? isSetUserPhotoEnabled = previous.IsSetUserPhotoEnabled;
            // The constructor's parameter order differs from the order the values are read above,
            // for example the logging level comes before the log file location. Many arguments
            // share the types bool? and int?, so a swapped pair would still compile; match
            // positions to the constructor when adding a field.
            var configuration = new Model.GeneralConfiguration(loggingLevel, logFileLocation, infoServicePort,
                maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb,
                adminConfigurableModalities, userConfigurableModalities, isComposingStateEnabled,
                maximumMessageLength, maximumStoryLength, licenseToken,
                isHttpProxyEnabled, useSystemDefaultProxy, proxyAddress, proxyBypassList,
                isSetUserPhotoEnabled);
            return configuration;
        }

        /// <summary>
        /// Copies the UCMA adaptor section. Only the server version, the SIP authentication
        /// protocol and the certificate are converted; the remaining strings, ports, timeouts and
        /// flags carry over as they are, nulls included.
        /// </summary>
        private static Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(
            V188.Model.UcmaAdaptorConfiguration previous)
        {
            bool? isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            string autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
            string serverName = previous.ServerName;
            int? serverPort = previous.ServerPort;
            // Null stays null, and the four listed server versions map one to one; any other value
            // throws ArgumentException.
            Model.UcmaServerVersion? serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            bool? isUntrustedConnectionTransportSecurityDisabled =
                previous.IsUntrustedConnectionTransportSecurityDisabled;
            string lookupServerAddress = previous.LookupServerAddress;
            bool? isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            // Only Kerberos and Ntlm are accepted, and a null value is kept as null.
            Model.SipAuthenticationProtocol? untrustedConnectionAuthenticationProtocol =
                UpgradeSipAuthenticationProtocol(previous.UntrustedConnectionAuthenticationProtocol);
            bool? useUntrustedConnection = previous.UseUntrustedConnection;
            // A null certificate gives null; otherwise a new criteria object is built with the
            // same four search values.
            Model.CertificateSearchCriteria certificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            int? listenPort = previous.ListenPort;
            bool? isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
            string activeDirectoryForestName = previous.ActiveDirectoryForestName;
            string activeDirectoryServerName = previous.ActiveDirectoryServerName;
            bool? useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
            int? activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
            int? activeDirectoryTimeout = previous.ActiveDirectoryTimeout;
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
            string localServerHostname = previous.LocalServerHostname;
            bool? isConversationHistorySavingEnabled = previous.IsConversationHistorySavingEnabled;
            bool? isConversationHistoryLoadingEnabled = previous.IsConversationHistoryLoadingEnabled;
            string customPreferencesRepositoryDirectory = previous.CustomPreferencesRepositoryDirectory;
            bool? isAutodiscoverExchangeWebServicesEnabled = previous.IsAutodiscoverExchangeWebServicesEnabled;
            bool? useDefaultExchangeAutodiscoverUrls = previous.UseDefaultExchangeAutodiscoverUrls;
            // The URL list is passed on by reference and is neither copied nor checked here.
            IEnumerable<string> exchangeAutodiscoverUrls = previous.ExchangeAutodiscoverUrls;
            string exchangeWebServicesUrl = previous.ExchangeWebServicesUrl;
            string privateFileTransferCacheDirectory = previous.PrivateFileTransferCacheDirectory;
            int? idleSessionTimeout = previous.IdleSessionTimeout;
            int? awaySessionTimeout = previous.AwaySessionTimeout;
            bool? declineIncomingConversationsWhileAway = previous.DeclineIncomingConversationsWhileAway;
            // Argument order follows the V192 constructor, not the reading order above; for
            // instance, serverVersion comes before serverName and listenPort comes right after
            // serverPort.
            var configuration = new Model.UcmaAdaptorConfiguration(isAutoProvisioningEnabled,
                autoProvisioningApplicationId, serverVersion, serverName,
                serverPort, listenPort, certificate, isGroupChatAutoProvisioningEnabled,
                lookupServerAddress, isActiveDirectoryAutodiscoveryEnabled, activeDirectoryForestName,
                activeDirectoryServerName, useDefaultActiveDirectoryServerPort, activeDirectoryServerPort,
                activeDirectoryTimeout, useDefaultActiveDirectoryNamingContext, activeDirectoryNamingContext,
                activeDirectorySearchFilter, activeDirectoryDefaultDomain,
                isActiveDirectoryRestrictByGroupMembershipEnabled,
                activeDirectoryRestrictedGroupDistinguishedName, localPreferencesRepositoryDirectory,
                localServerHostname, useUntrustedConnection, isUntrustedConnectionTransportSecurityDisabled,
                untrustedConnectionAuthenticationProtocol, groupChatSdkLoggingEnabled,
                isConversationHistorySavingEnabled,
                isConversationHistoryLoadingEnabled, customPreferencesRepositoryDirectory,
                isAutodiscoverExchangeWebServicesEnabled, useDefaultExchangeAutodiscoverUrls,
                exchangeAutodiscoverUrls,
                exchangeWebServicesUrl, privateFileTransferCacheDirectory, idleSessionTimeout, awaySessionTimeout,
                declineIncomingConversationsWhileAway);
            return configuration;
        }

        /// <summary>
        /// Copies the Foundation API section, converting the authentication method and the HTTPS
        /// certificate; the super user, port, security flag, encryption key and search timeout are
        /// copied unchanged.
        /// </summary>
        private static Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(
            V188.Model.FoundationApiFeatureConfiguration previous)
        {
            string superUser = previous.SuperUser;
            // Null stays null; Manual, Ntlm and Windows map one to one, and anything else throws
            // ArgumentException.
            Model.FoundationApiAuthenticationMethod? authenticationMethod =
                UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            int? port = previous.Port;
            Model.CertificateSearchCriteria httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? securityDisabled = previous.SecurityDisabled;
            string encryptionKey = previous.EncryptionKey;
            int? searchChannelsTimeoutSeconds = previous.SearchChannelsTimeoutSeconds;
            var configuration = new Model.FoundationApiFeatureConfiguration(superUser, authenticationMethod, port,
                httpsCertificate, securityDisabled, encryptionKey, searchChannelsTimeoutSeconds);
            return configuration;
        }

        /// <summary>
        /// Copies the mobile chat section. Its five certificate criteria are each mapped on their
        /// own, and the supported platform list is rebuilt eagerly, while every other value is
        /// passed through.
        /// </summary>
        private static Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
            V188.Model.MobileChatFeatureConfiguration previous)
        {
            string hostname = previous.Hostname;
            int? socketServerPort = previous.SocketServerPort;
            string externalFileDownloadServiceProxyBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
            string sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
            int? sessionServicePort = previous.SessionServicePort;
            bool? socketServerSecurityDisabled = previous.SocketServerSecurityDisabled;
            int? identificationServicePort = previous.IdentificationServicePort;
            // Each certificate is mapped independently, so any of them can be null in the result
            // while the others are filled in.
            Model.CertificateSearchCriteria socketServerCertificate =
                UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            Model.CertificateSearchCriteria sessionServiceCertificate =
                UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            bool? identificationServiceSecurityDisabled = previous.IdentificationServiceSecurityDisabled;
            Model.CertificateSearchCriteria identificationServiceCertificate =
                UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
            bool? sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            bool? isLongpollingEnabled = previous.IsLongpollingEnabled;
            Model.CertificateSearchCriteria authenticationTokenSigningCertificate =
                UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            IEnumerable<V188.Model.MobileChatPlatformIdentifier> previousPlatforms = previous.SupportedPlatforms;
            // A null platform list stays null because of the null-conditional operator. Otherwise
            // ToList maps every entry right away, so an unknown platform throws inside the try.
            // For example, Android and Apple give a two-item list.
            List<Model.MobileChatPlatformIdentifier> supportedPlatforms = previousPlatforms
                ?.Select(UpgradeMobileChatPlatformIdentifier)
                .Where(identifier => identifier.HasValue)
                .Select(identifier => identifier.Value)
                .ToList();
            Model.CertificateSearchCriteria apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;
            bool? isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            bool? isApnsDisabled = previous.IsApnsDisabled;
            string androidPushServiceUrl = previous.AndroidPushServiceUrl;
            bool? poolingEnabled = previous.PoolingEnabled;
            string poolingConnectionString = previous.PoolingConnectionString;
            bool? sessionExpirationEnabled = previous.SessionExpirationEnabled;
            int? sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            bool? sessionServiceSecurityDisabled = previous.SessionServiceSecurityDisabled;
            bool? copyPasteDisabled = previous.CopyPasteDisabled;
            bool? notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            bool? notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;
            // Constructor order differs from reading order. For instance,
            // identificationServicePort comes before sessionServicePort, and
            // sessionServiceSecurityDisabled comes before sessionServiceCertificate.
            var configuration = new Model.MobileChatFeatureConfiguration(hostname, socketServerPort,
                externalFileDownloadServiceProxyBaseUrl,
                sessionServiceProxyBaseUrl, identificationServicePort, sessionServicePort,
                socketServerSecurityDisabled,
                socketServerCertificate, identificationServiceSecurityDisabled,
                identificationServiceCertificate, sessionServiceOverrideConfiguration, sessionServiceSecurityDisabled,
                sessionServiceCertificate,
                authenticationTokenSigningCertificate, supportedPlatforms, apnsCertificate, apnsHostname, apnsPort,
                isApnsCertificateRevocationCheckDisabled, isApnsDisabled,
                isLongpollingEnabled, androidPushServiceUrl, poolingEnabled, poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutInterval, copyPasteDisabled, notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled);
            return configuration;
        }

        /// <summary>
        /// Copies the web client section, converting the certificates, the authentication
        /// mechanisms and the Windows protocol; the timeouts, port, URLs, header name and base path
        /// are copied unchanged.
        /// </summary>
        private static Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
            V188.Model.WebClientFeatureConfiguration previous)
        {
            int? longPollingSessionTimeoutInSeconds = previous.LongPollingSessionTimeoutInSeconds;
            // The V188 property DisableHttps feeds the V192 isHttpsDisabled argument, keeping the
            // same meaning under a new name.
            bool? isHttpsDisabled = previous.DisableHttps;
            int? port = previous.Port;
            Model.CertificateSearchCriteria httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            int? sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            // Unlike the modality lists, this conversion is eager, so an unknown mechanism throws
            // while UpgradeAsync is still running.
            IEnumerable<Model.AuthenticationMechanism> authenticationMechanisms =
                UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol =
                UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);
            string preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            // A null signing certificate stays null, like the other certificates in this section.
            Model.CertificateSearchCriteria authenticationTokenSigningCertificate =
                UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
            string logOffRedirectUrl = previous.LogOffRedirectUrl;
            string authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
            bool? isAuthenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;
            string webServiceBasePath = previous.WebServiceBasePath;
            var configuration = new Model.WebClientFeatureConfiguration(longPollingSessionTimeoutInSeconds,
                isHttpsDisabled, port, 
                httpsCertificate, sessionTimeoutInSeconds, authenticationMechanisms,
                windowsAuthenticationProtocol, preAuthenticatedHttpHeaderName,
                authenticationTokenSigningCertificate, logOffRedirectUrl, authenticationFailureRedirectUrl,
                isAuthenticationMechanismSelectionEnabled, webServiceBasePath);
            return configuration;
        }

        /// <summary>
        /// The enabled flag and the rewrite rule dictionary are passed on as they are; the
        /// dictionary reference is not copied here.
        /// </summary>
        private static Model.AddInsConfiguration UpgradeAddinsConfiguration(
            V188.Model.AddInsConfiguration previous)
        {
            bool? areAddinsEnabled = previous.AreAddinsEnabled;
            IDictionary<string, string> addinRewriteRules = previous.AddinRewriteRules;
            var configuration = new Model.AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
            return configuration;
        }

        /// <summary>
        /// Rebuilds the ICE server list as V192 objects, copying each server's address, user name
        /// and password.
        /// </summary>
        private static Model.CallRoutingConfiguration UpgradeCallRoutingConfiguration(
            V188.Model.CallRoutingConfiguration previous)
        {
            IEnumerable<V188.Model.IceServerConfiguration> iceServers = previous.IceServers;
            // Any throws ArgumentNullException when IceServers is null, and UpgradeAsync reports
            // that as UnrecognizedValue.
            if (!iceServers.Any())
            {
                // An empty source list gives an empty sequence rather than an empty List.
                return new Model.CallRoutingConfiguration(Enumerable.Empty<Model.IceServerConfiguration>());
            }
            else
            {
                // Mapped eagerly with ToList, so two V188 servers give a list of two V192 servers
                // in the same order.
                return new Model.CallRoutingConfiguration(iceServers
                    .Select(server => new Model.IceServerConfiguration(server.ServerAddress, server.UserName,
                        server.Password)).ToList());
            }
        }

        /// <summary>
        /// Maps the four logging levels one to one and keeps null as null. A value outside the enum
        /// throws. For example, a stored value of 7 gives the message "Cannot upgrade unknown
        /// logging level '7'.", because formatting an enum with no matching name prints its number.
        /// </summary>
        private static Model.LoggingLevel? UpgradeLoggingLevel(V188.Model.LoggingLevel? loggingLevel)
        {
            if (!loggingLevel.HasValue)
            {
                return null;
            }
            else
            {
                // Switching on the nullable compares its underlying value against each case; the
                // HasValue check above means null never reaches this point.
                switch (loggingLevel)
                {
                    case V188.Model.LoggingLevel.Error:
                        return Model.LoggingLevel.Error;
                    case V188.Model.LoggingLevel.Info:
                        return Model.LoggingLevel.Info;
                    case V188.Model.LoggingLevel.Verbose:
                        return Model.LoggingLevel.Verbose;
                    case V188.Model.LoggingLevel.Warning:
                        return Model.LoggingLevel.Warning;
                }
                throw new ArgumentException(string.Format("Cannot upgrade unknown logging level '{0}'.", loggingLevel));
            }
        }

        /// <summary>
        /// Maps the four listed server versions one to one and keeps null as null; any other value
        /// throws, with the unknown value in the message.
        /// </summary>
        private static Model.UcmaServerVersion? UpgradeUcmaServerVersion(V188.Model.UcmaServerVersion? ucmaServerVersion)
        {
            if (!ucmaServerVersion.HasValue)
            {
                return null;
            }
            else
            {
                switch (ucmaServerVersion)
                {
                    case V188.Model.UcmaServerVersion.Lync2010:
                        return Model.UcmaServerVersion.Lync2010;
                    case V188.Model.UcmaServerVersion.Lync2013:
                        return Model.UcmaServerVersion.Lync2013;
                    case V188.Model.UcmaServerVersion.SkypeForBusiness2015:
                        return Model.UcmaServerVersion.SkypeForBusiness2015;
                    case V188.Model.UcmaServerVersion.SkypeForBusiness2019:
                        return Model.UcmaServerVersion.SkypeForBusiness2019;
                }
                throw new ArgumentException(string.Format("Cannot upgrade unknown UCMA server version '{0}'.",
                    ucmaServerVersion));
            }
        }

        /// <summary>
        /// Accepts only Kerberos and Ntlm and keeps null as null. An unknown value throws
        /// ArgumentException, which UpgradeAsync reports as UnrecognizedValue.
        /// </summary>
        private static Model.WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(
            V188.Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
        {
            if (!windowsAuthenticationProtocol.HasValue)
            {
                return null;
            }
            else
            {
                switch (windowsAuthenticationProtocol)
                {
                    case V188.Model.WindowsAuthenticationProtocol.Kerberos:
                        return Model.WindowsAuthenticationProtocol.Kerberos;
                    case V188.Model.WindowsAuthenticationProtocol.Ntlm:
                        return Model.WindowsAuthenticationProtocol.Ntlm;
                }
                throw new ArgumentException(
                    string.Format("Cannot upgrade unknown web authentication method '{0}' as Windows authentication protocol.",
                        windowsAuthenticationProtocol));
            }
        }

        /// <summary>
        /// Returns null for a null list. Otherwise it returns a fully built List, so every entry is
        /// converted, and any unknown one throws, before the web client section is constructed.
        /// </summary>
        private static IEnumerable<Model.AuthenticationMechanism> UpgradeAuthenticationMechanisms(
            IEnumerable<V188.Model.AuthenticationMechanism> authenticationMechanisms)
        {
            return authenticationMechanisms != null
                ? authenticationMechanisms.Select(UpgradeAuthenticationMechanism).ToList()
                : null;
        }

        /// <summary>
        /// Takes a non-nullable value, so it has no null branch; Password,
        /// PreAuthenticatedHttpHeader and Windows are the only values it maps.
        /// </summary>
        private static Model.AuthenticationMechanism UpgradeAuthenticationMechanism(
            V188.Model.AuthenticationMechanism authenticationMechanism)
        {
            switch (authenticationMechanism)
            {
                case V188.Model.AuthenticationMechanism.Password:
                    return Model.AuthenticationMechanism.Password;
                case V188.Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
                    return Model.AuthenticationMechanism.PreAuthenticatedHttpHeader;
                case V188.Model.AuthenticationMechanism.Windows:
                    return Model.AuthenticationMechanism.Windows;
            }
            throw new ArgumentException(string.Format("Cannot upgrade unknown authentication mechanism '{0}'.",
                authenticationMechanism));
        }

        /// <summary>
        /// Same pattern as the Windows protocol mapper, but it converts to the SIP protocol type
        /// used by the UCMA section.
        /// </summary>
        private static Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V188.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (!sipAuthenticationProtocol.HasValue)
            {
                return null;
            }
            else
            {
                switch (sipAuthenticationProtocol)
                {
                    case V188.Model.SipAuthenticationProtocol.Kerberos:
                        return Model.SipAuthenticationProtocol.Kerberos;
                    case V188.Model.SipAuthenticationProtocol.Ntlm:
                        return Model.SipAuthenticationProtocol.Ntlm;
                }
                throw new ArgumentException(string.Format("Cannot upgrade unknown SIP authentication protocol '{0}'.",
                    sipAuthenticationProtocol));
            }
        }

        /// <summary>
        /// Shared by every section that holds certificate criteria. It copies find value, find
        /// type, store location and store name into a new object and returns null for a null input
        /// instead of throwing.
        /// </summary>
        private static Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            V188.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            if (certificateSearchCriteria == null)
            {
                return null;
            }

            return new Model.CertificateSearchCriteria(certificateSearchCriteria.FindValue,
                certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation,
                certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Null stays null, and the three listed methods map one to one; any other value throws
        /// ArgumentException.
        /// </summary>
        private static Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(
            V188.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (!foundationApiAuthenticationMethod.HasValue)
            {
                return null;
            }
            else
            {
                switch (foundationApiAuthenticationMethod)
                {
                    case V188.Model.FoundationApiAuthenticationMethod.Manual:
                        return Model.FoundationApiAuthenticationMethod.Manual;
                    case V188.Model.FoundationApiAuthenticationMethod.Ntlm:
                        return Model.FoundationApiAuthenticationMethod.Ntlm;
                    case V188.Model.FoundationApiAuthenticationMethod.Windows:
                        return Model.FoundationApiAuthenticationMethod.Windows;
                }
                throw new ArgumentException(string.Format("Cannot upgrade unknown Foundation API authentication method '{0}'.",
                    foundationApiAuthenticationMethod));
            }
        }

        /// <summary>
        /// Maps Android and Apple. Any other value throws ArgumentException, which stops the whole
        /// upgrade instead of dropping just that platform.
        /// </summary>
        private static Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(
            V188.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            switch (mobileChatPlatformIdentifier)
            {
                case V188.Model.MobileChatPlatformIdentifier.Android:
                    return Model.MobileChatPlatformIdentifier.Android;
                case V188.Model.MobileChatPlatformIdentifier.Apple:
                    return Model.MobileChatPlatformIdentifier.Apple;
            }
            throw new ArgumentException(string.Format("Cannot upgrade unknown Mobile Chat platform '{0}'.",
                mobileChatPlatformIdentifier));
        }

        /// <summary>
        /// Maps the admin configurable modalities, the four values GroupChat, InstantMessaging,
        /// PrivateFileTransfer and Audio; it is called through the deferred Select in the general
        /// section.
        /// </summary>
        private static Model.AdminConfigurableModalitiesIdentifier UpgradeSupportedModalitiesIdentifier(
            V188.Model.AdminConfigurableModalitiesIdentifier supportedModalitiesIdentifier)
        {
            switch (supportedModalitiesIdentifier)
            {
                case V188.Model.AdminConfigurableModalitiesIdentifier.GroupChat:
                    return Model.AdminConfigurableModalitiesIdentifier.GroupChat;
                case V188.Model.AdminConfigurableModalitiesIdentifier.InstantMessaging:
                    return Model.AdminConfigurableModalitiesIdentifier.InstantMessaging;
                case V188.Model.AdminConfigurableModalitiesIdentifier.PrivateFileTransfer:
                    return Model.AdminConfigurableModalitiesIdentifier.PrivateFileTransfer;
                case V188.Model.AdminConfigurableModalitiesIdentifier.Audio:
                    return Model.AdminConfigurableModalitiesIdentifier.Audio;
            }
            throw new ArgumentException(string.Format(
                "Cannot upgrade unknown supported admin configurable modalities identifier '{0}'.",
                supportedModalitiesIdentifier));
        }

        /// <summary>
        /// Accepts only GroupChat and InstantMessaging, a smaller set than the admin mapper above.
        /// Any other identifier throws ArgumentException when the deferred sequence reaches it.
        /// </summary>
        private static Model.UserConfigurableModalitiesIdentifier UpgradeUserConfigurableModalitiesIdentifier(
            V188.Model.UserConfigurableModalitiesIdentifier supportedModalitiesIdentifier)
        {
            switch (supportedModalitiesIdentifier)
            {
                case V188.Model.UserConfigurableModalitiesIdentifier.GroupChat:
                    return Model.UserConfigurableModalitiesIdentifier.GroupChat;
                case V188.Model.UserConfigurableModalitiesIdentifier.InstantMessaging:
                    return Model.UserConfigurableModalitiesIdentifier.InstantMessaging;
            }
            throw new ArgumentException(string.Format("Cannot upgrade unknown supported modalities identifier '{0}'.",
                supportedModalitiesIdentifier));
        }
    }
}
