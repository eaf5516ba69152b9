/*
 * Converts a V26 configuration bundle into the V27 model, one section at a time. UpgradeAsync
 * hands each of the seven sections (general settings, the two adaptors and four features) to its
 * own private method, which reads the V26 values and passes them, mostly unchanged, to the
 * matching V27 constructor. Enum values and certificate search criteria go through small mapping
 * helpers that map null to null and throw ArgumentException for any value they have no case for.
 * UpgradeAsync turns that ArgumentException into a DataUpgradeException with reason
 * UnrecognizedValue and any other exception into one with reason Unknown. No state is shared
 * between calls, and all the work runs synchronously before a completed task is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model;
using GeneralConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.GeneralConfiguration;
using GroupChatAdaptorConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.GroupChatAdaptorConfiguration;
using MindAlignAdaptorConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.MindAlignAdaptorConfiguration;
using FoundationApiFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.FoundationApiFeatureConfiguration;
using MobileChatFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.MobileChatFeatureConfiguration;
using SharePointFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.SharePointFeatureConfiguration;
using WebClientFeatureConfiguration = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.WebClientFeatureConfiguration;
using LoggingLevel = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.LoggingLevel;
using AdaptorType = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.AdaptorType;
using OcsServerVersion = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.OcsServerVersion;
using TransportType = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.TransportType;
using SipAuthenticationProtocol = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.SipAuthenticationProtocol;
using CertificateSearchCriteria = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.CertificateSearchCriteria;
using FoundationApiAuthenticationMethod = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.FoundationApiAuthenticationMethod;
using MobileChatPlatformIdentifier = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.MobileChatPlatformIdentifier;
using WebClientTheme = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.WebClientTheme;
using WebClientView = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.WebClientView;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27
{
    /// <summary>
    /// Stateless upgrader from the V26 bundle to the V27 bundle; the aliases above make the short
    /// type names mean V27 types, which is why every V26 type is written with its full or V26.Model
    /// prefix.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.ConfigurationBundle, CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.ConfigurationBundle>
    {
        /// <summary>
        /// Runs the seven section upgrades in order and stops at the first one that throws, so a
        /// later section is never examined once an earlier one fails. Because the method is not
        /// async, failures surface as a synchronous throw from this call rather than as a faulted
        /// task.
        /// </summary>
        public Task<CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.ConfigurationBundle> UpgradeAsync(CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.ConfigurationBundle previous)
        {
            try
            {
                // A null previous bundle or a null section makes the first member access throw
                // NullReferenceException, which the general catch below reports with reason
                // Unknown.
                var general = UpgradeGeneralConfiguration(previous.General);
                var groupChatAdaptor = UpgradeGroupChatAdaptorConfiguration(previous.GroupChatAdaptor);
                var mindAlignAdaptor = UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                var sharePointFeature = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
                // Arguments are positional and ordered by the V27 constructor, not by the order
                // the sections were upgraded above; keep foundationApiFeature first when editing.
                var bundle = new Model.ConfigurationBundle(
                    foundationApiFeature,
                    general,
                    groupChatAdaptor,
                    mindAlignAdaptor,
                    mobileChatFeature,
                    sharePointFeature,
                    webClientFeature
                );
                // Everything is already computed, so the result is wrapped in a completed task
                // instead of doing asynchronous work.
                return Task.FromResult(bundle);
            }
            catch (ArgumentException argumentException)
            {
                // The ArgumentException catch must stay ahead of the Exception catch, otherwise
                // every unrecognized enum value would be reported as Unknown. Any
                // ArgumentException raised inside the try lands here, including subclasses such as
                // ArgumentNullException and any thrown by the V27 constructors.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    argumentException,
                    UpgradeConfigurationFailureReason.UnrecognizedValue
                );
            }
            catch (Exception ex)
            {
                // Everything other than ArgumentException, such as a NullReferenceException from a
                // missing section, is wrapped with reason Unknown and kept as the inner exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.Unknown
                );
            }
        }

        /// <summary>
        /// Passes the plain values straight through and only maps the logging level and adaptor
        /// type enums; a null enum stays null.
        /// </summary>
        private static GeneralConfiguration UpgradeGeneralConfiguration(CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            LoggingLevel? loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            AdaptorType? adaptorType = UpgradeAdaptorType(previous.AdaptorType);
            int? infoServicePort = previous.InfoServicePort;
            bool? isComposingStateEnabled = previous.IsComposingStateEnabled;
            bool? isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            int? maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            int? maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            int? maximumMessageLength = previous.MaximumMessageLength;
            int? maximumStoryLength = previous.MaximumStoryLength;
            int? maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            // The constructor takes its arguments in a different order from the reads above, for
            // instance loggingLevel before logFileLocation and maximumUploadFileSizeInKb before
            // the two flags; since several neighbours share the type int? or bool?, a swapped pair
            // would still compile.
            var general = new GeneralConfiguration(loggingLevel, logFileLocation, adaptorType, infoServicePort,
                                                   maximumConcurrentDownloads, maximumConcurrentUploads,
                                                   maximumUploadFileSizeInKb,
                                                   isInstantMessagingDisabled, isComposingStateEnabled,
                                                   maximumMessageLength, maximumStoryLength
                );
            return general;
        }

        /// <summary>
        /// Carries the group chat settings across, mapping the server version, transport type and
        /// SIP protocol enums and rebuilding the single sign-on certificate criteria; a null in any
        /// of these stays null.
        /// </summary>
        private static GroupChatAdaptorConfiguration UpgradeGroupChatAdaptorConfiguration(CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.GroupChatAdaptorConfiguration previous)
        {
            string ocsServerName = previous.OcsServerName;
            int? serverPort = previous.ServerPort;
            OcsServerVersion? ocsServerVersion = UpgradeOcsServerVersion(previous.OcsServerVersion);
            TransportType? transportType = UpgradeTransportType(previous.TransportType);
            var lookupServerAddress = previous.LookupServerAddress;
            bool? areAddinsEnabled = previous.AreAddinsEnabled;
            // The rewrite rules dictionary is handed on as the same instance it was read from,
            // without any per-entry conversion here.
            IDictionary<string, string> addinRewriteRules = previous.AddinRewriteRules;
            var ldapPath = previous.LdapPath;
            var useResourceForest = previous.UseResourceForest;
            // The V26 value is read from SipAuthenticationProtocol but passed on under the local
            // name sipAuthenticationAuthority, in the constructor slot after useResourceForest.
            SipAuthenticationProtocol? sipAuthenticationAuthority = UpgradeSipAuthenticationProtocol(previous.SipAuthenticationProtocol);
            bool? isSingleSignOnEnabled = previous.IsSingleSignOnEnabled;
            // A null criteria object becomes null; otherwise a new V27 criteria object is built
            // from its four values.
            CertificateSearchCriteria singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            int? ssoPort = previous.SsoPort;
            // Thirteen positional arguments in constructor order; both ports are int?, so keep
            // serverPort and ssoPort in their own positions.
            var groupChat = new GroupChatAdaptorConfiguration(
                ocsServerName, 
                serverPort, 
                ocsServerVersion, 
                transportType,
                lookupServerAddress, 
                areAddinsEnabled, 
                addinRewriteRules, 
                ldapPath,
                useResourceForest, 
                sipAuthenticationAuthority, 
                isSingleSignOnEnabled,
                singleSignOnCertificate, 
                ssoPort);
            return groupChat;
        }

        /// <summary>
        /// Every value in this section is a string, int? or bool? with the same type in both
        /// versions, so nothing is mapped; the values are only passed on in constructor order.
        /// </summary>
        private static MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.MindAlignAdaptorConfiguration previous)
        {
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
            // Several neighbouring arguments share a type (the host strings, the port ints, the
            // token strings), so the compiler would not catch a reordering here.
            var mindAlign = new MindAlignAdaptorConfiguration(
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
            return mindAlign;
        }

        /// <summary>
        /// Maps the authentication method enum and the HTTPS certificate criteria and passes the
        /// other four values through unchanged.
        /// </summary>
        private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.FoundationApiFeatureConfiguration previous)
        {
            string superUser = previous.SuperUser;
            FoundationApiAuthenticationMethod? authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            int? port = previous.Port;
            CertificateSearchCriteria httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? useHttps = previous.UseHttps;
            string encryptionKey = previous.EncryptionKey;
            // Constructor order is superUser, authenticationMethod, port, httpsCertificate,
            // useHttps, encryptionKey, matching the reads above.
            var foundationApi = new FoundationApiFeatureConfiguration(superUser, authenticationMethod, port, httpsCertificate, useHttps, encryptionKey);
            return foundationApi;
        }

        /// <summary>
        /// Carries the mobile chat settings across; the security and APNS certificate criteria are
        /// rebuilt, and the platform list is converted element by element.
        /// </summary>
        private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.MobileChatFeatureConfiguration previous)
        {
            string hostname = previous.Hostname;
            int? socketServerPort = previous.SocketServerPort;
            string challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
            string fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            int? webServicePort = previous.WebServicePort;
            int? fileServerPort = previous.FileServerPort;
            bool? securityEnabled = previous.SecurityEnabled;
            CertificateSearchCriteria securityCertificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
            string mdsPushServiceUrl = previous.MdsPushServiceUrl;
            int? deviceTargetPort = previous.DeviceTargetPort;
            string activeDirectoryLdapPath = previous.ActiveDirectoryLdapPath;
            // A null list stays null, an empty list becomes a new empty list, and otherwise each
            // V26 platform is mapped in order; one unknown platform fails the whole upgrade with
            // an ArgumentException.
            List<MobileChatPlatformIdentifier> supportedPlatforms = previous.SupportedPlatforms == null
                                                                            ? null
                                                                            : previous.SupportedPlatforms.Select(
                                                                                UpgradeMobileChatPlatformIdentifier).ToList();
            // Converted the same way as securityCertificate above, so a missing APNS certificate
            // stays null.
            CertificateSearchCriteria apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            string apnsHostname = previous.ApnsHostname;
            int? apnsPort = previous.ApnsPort;
            var mobileChat = new MobileChatFeatureConfiguration(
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
            return mobileChat;
        }

        /// <summary>
        /// Only the single sign-on certificate needs converting; the V26 SingleSignOnCertificate
        /// property feeds the V27 constructor's second argument.
        /// </summary>
        private static SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.SharePointFeatureConfiguration previous)
        {
            int? port = previous.Port;
            CertificateSearchCriteria ssoCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
            // The authorized host sequence is passed on as the same object it was read from, null
            // included.
            IEnumerable<string> authorizedHosts = previous.AuthorizedHosts;
            var sharePoint = new SharePointFeatureConfiguration(port, ssoCertificate, authorizedHosts);
            return sharePoint;
        }

        /// <summary>
        /// Passes the web client settings across, rebuilding the HTTPS certificate criteria and
        /// mapping the theme and view enums.
        /// </summary>
        private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.WebClientFeatureConfiguration previous)
        {
            int? chatRoomUserLimit = previous.ChatRoomUserLimit;
            string exampleUserName = previous.ExampleUserName;
            int? savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
            int? longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
            var defaultUserName = previous.DefaultUserName;
            var defaultEmail = previous.DefaultEmail;
            bool? showSip = previous.ShowSip;
            bool? useSso = previous.UseSso;
            var helpUrl = previous.HelpUrl;
            var splashScreenUrl = previous.SplashScreenUrl;
            var productName = previous.ProductName;
            var platformName = previous.PlatformName;
            bool? useHttps = previous.UseHttps;
            int? port = previous.Port;
            CertificateSearchCriteria httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            bool? enableThreading = previous.EnableThreading;
            bool? enableProfilePictures = previous.EnableProfilePictures;
            bool? enableVersionSwitching = previous.EnableVersionSwitching;
            int? sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            var welcomeMessageText = previous.WelcomeMessageText;
            var welcomeMessageLink = previous.WelcomeMessageLink;
            // Theme and view are separate enums that both have a Classic member, so each has its
            // own mapping helper.
            WebClientTheme? theme = UpgradeWebClientTheme(previous.Theme);
            WebClientView? view = UpgradeWebClientView(previous.View);
            // The first constructor argument is given null here; no V26 value is read for it. The
            // remaining arguments follow the order of the reads above.
            var webClient = new WebClientFeatureConfiguration(null, chatRoomUserLimit, exampleUserName,
                                                              savePreferenceIntervalInSeconds,
                                                              longPollingTimeoutInSeconds, defaultUserName,
                                                              defaultEmail, showSip,
                                                              useSso, helpUrl, splashScreenUrl, productName,
                                                              platformName, useHttps,
                                                              port, httpsCertificate, enableThreading,
                                                              enableProfilePictures, enableVersionSwitching,
                                                              sessionTimeoutInSeconds,
                                                              welcomeMessageText,
                                                              welcomeMessageLink, theme, view);
            return webClient;
        }

        /// <summary>
        /// Maps the four known V26 logging levels to the V27 levels with the same names.
        /// </summary>
        private static LoggingLevel? UpgradeLoggingLevel(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.LoggingLevel? loggingLevel)
        {
            // This early return is what keeps null out of the switch; a null switched on would
            // match no case, reach default and throw.
            if (loggingLevel == null)
            {
                return null;
            }
            // Matching is done on named members, so an undefined numeric value, such as a V26
            // level stored as 7, matches no case.
            switch (loggingLevel)
            {
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.LoggingLevel.Error:
                    return LoggingLevel.Error;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.LoggingLevel.Info:
                    return LoggingLevel.Info;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.LoggingLevel.Verbose:
                    return LoggingLevel.Verbose;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.LoggingLevel.Warning:
                    return LoggingLevel.Warning;
                // Continuing that example, the message reads "Cannot upgrade unknown logging level
                // '7'." and UpgradeAsync reports it with reason UnrecognizedValue.
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade unknown logging level '{0}'.",
                                                               loggingLevel));
            }
        }

        /// <summary>
        /// Only GroupChat and MindAlign are carried across; null stays null and any other value
        /// throws ArgumentException.
        /// </summary>
        private static AdaptorType? UpgradeAdaptorType(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.AdaptorType? adaptorType)
        {
            if (adaptorType == null)
            {
                return null;
            }
            switch (adaptorType)
            {
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.AdaptorType.GroupChat:
                    return AdaptorType.GroupChat;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.AdaptorType.MindAlign:
                    return AdaptorType.MindAlign;
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade unknown adaptor type '{0}'.",
                                                               adaptorType));
            }
        }

        /// <summary>
        /// Maps R2 and R2Qfe1 by name; null stays null, and anything else throws so the upgrade
        /// fails with UnrecognizedValue.
        /// </summary>
        private static OcsServerVersion? UpgradeOcsServerVersion(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.OcsServerVersion? ocsServerVersion)
        {
            if (ocsServerVersion == null)
            {
                return null;
            }
            switch (ocsServerVersion)
            {
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.OcsServerVersion.R2:
                    return OcsServerVersion.R2;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.OcsServerVersion.R2Qfe1:
                    return OcsServerVersion.R2Qfe1;
                default:
                    throw new ArgumentException(
                        string.Format("Cannot upgrade unknown OCS server version '{0}'.", ocsServerVersion));
            }
        }

        /// <summary>
        /// Maps Tcp and Tls by name; null stays null and any other value throws ArgumentException.
        /// </summary>
        private static TransportType? UpgradeTransportType(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.TransportType? transportType)
        {
            if (transportType == null)
            {
                return null;
            }
            switch (transportType)
            {
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.TransportType.Tcp:
                    return TransportType.Tcp;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.TransportType.Tls:
                    return TransportType.Tls;
                default:
                    throw new ArgumentException(
                        string.Format("Cannot upgrade unknown transport type '{0}'.", transportType));
            }
        }

        /// <summary>
        /// Maps Kerberos and Ntlm by name; null stays null and any other value throws
        /// ArgumentException.
        /// </summary>
        private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V26.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            if (sipAuthenticationProtocol == null)
            {
                return null;
            }
            switch (sipAuthenticationProtocol)
            {
                case V26.Model.SipAuthenticationProtocol.Kerberos:
                    return SipAuthenticationProtocol.Kerberos;
                case V26.Model.SipAuthenticationProtocol.Ntlm:
                    return SipAuthenticationProtocol.Ntlm;
                default:
                    throw new ArgumentException(
                        string.Format("Cannot upgrade unknown SIP authentication protocol '{0}'.",
                                      sipAuthenticationProtocol));
            }
        }

        /// <summary>
        /// Shared by every section that holds certificate criteria, so a change here affects all of
        /// them.
        /// </summary>
        private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            // Null means the section has no certificate configured, and that absence is carried
            // into the V27 model.
            if (certificateSearchCriteria == null)
            {
                return null;
            }
            // Builds a new V27 object from the four V26 values in the order find value, find type,
            // store location, store name; none of them is checked or converted here.
            return new CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, 
                certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
        }

        /// <summary>
        /// Maps Manual, Ntlm and Windows by name; null stays null and any other value throws
        /// ArgumentException.
        /// </summary>
        private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (foundationApiAuthenticationMethod == null)
            {
                return null;
            }
            switch (foundationApiAuthenticationMethod)
            {
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.FoundationApiAuthenticationMethod.Manual:
                    return FoundationApiAuthenticationMethod.Manual;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return FoundationApiAuthenticationMethod.Ntlm;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.FoundationApiAuthenticationMethod.Windows:
                    return FoundationApiAuthenticationMethod.Windows;
                default:
                    throw new ArgumentException(
                        string.Format("Cannot upgrade unknown Foundation API authentication method '{0}'.",
                                      foundationApiAuthenticationMethod));
            }
        }

        /// <summary>
        /// Unlike the other enum helpers, this one takes a non-nullable value, because it is only
        /// called on elements of a list that has already been checked for null.
        /// </summary>
        private static MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            // There is no null check because the parameter cannot be null; only Apple and
            // BlackBerry are recognized.
            switch (mobileChatPlatformIdentifier)
            {
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.MobileChatPlatformIdentifier.Apple:
                    return MobileChatPlatformIdentifier.Apple;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.MobileChatPlatformIdentifier.BlackBerry:
                    return MobileChatPlatformIdentifier.BlackBerry;
                // Thrown from inside the Select, this stops the platform list conversion partway
                // and fails the whole bundle with reason UnrecognizedValue.
                default:
                    throw new ArgumentException(
                        string.Format("Cannot upgrade unknown Mobile Chat platform '{0}'.", mobileChatPlatformIdentifier));
            }
        }

        /// <summary>
        /// Maps the Classic and Lync themes by name; null stays null and any other value throws
        /// ArgumentException.
        /// </summary>
        private static WebClientTheme? UpgradeWebClientTheme(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.WebClientTheme? webClientTheme)
        {
            if (webClientTheme == null)
            {
                return null;
            }
            switch (webClientTheme)
            {
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.WebClientTheme.Classic:
                    return WebClientTheme.Classic;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.WebClientTheme.Lync:
                    return WebClientTheme.Lync;
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade unknown web client theme '{0}'.",
                                                               webClientTheme));
            }
        }

        /// <summary>
        /// Maps the Classic and Streams views by name; null stays null and any other value throws
        /// ArgumentException.
        /// </summary>
        private static WebClientView? UpgradeWebClientView(
            CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.WebClientView? webClientView)
        {
            if (webClientView == null)
            {
                return null;
            }
            switch (webClientView)
            {
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.WebClientView.Classic:
                    return WebClientView.Classic;
                case CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model.WebClientView.Streams:
                    return WebClientView.Streams;
                default:
                    // Like the other helpers, this throws ArgumentException, so UpgradeAsync
                    // reports it with reason UnrecognizedValue.
                    throw new ArgumentException(
                        string.Format("Cannot convert unknown web client view '{0}'.", webClientView));
            }
        }
    }
}
