/*
 * Converts a V173 configuration bundle into the V174 model one section at a time. UpgradeAsync
 * calls one private method per section: general, UCMA adaptor, Foundation API, mobile chat, web
 * client and add-ins. Each method reads the old fields, passes enum values and certificate
 * criteria through small mapping helpers, and builds the new section. Most fields are copied
 * unchanged, a few V174 values are set here without reading the old bundle, and one web-client
 * timeout is rewritten. Any failure is wrapped in a DataUpgradeException whose reason separates
 * ArgumentException failures, which the mapping helpers raise for unmapped enum values, from all
 * other failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174
{
  /// <summary>
  /// Upgrader for one version step with no state: every helper is static and UpgradeAsync is the
  /// only instance member, so one instance can serve repeated calls.
  /// </summary>
  internal sealed class ConfigurationUpgrader : IUpgrader<V173.Model.ConfigurationBundle, V174.Model.ConfigurationBundle>
  {
    #region IUpgrader<ConfigurationBundle,ConfigurationBundle> Members
    /// <summary>
    /// Does all its work synchronously and returns a completed task. Because the method is not
    /// async, a wrapped failure is thrown directly to the caller rather than stored in a returned
    /// faulted task. A null previous bundle fails on its first property access and is reported as
    /// Unknown.
    /// </summary>
    public Task<V174.Model.ConfigurationBundle> UpgradeAsync(V173.Model.ConfigurationBundle previous)
    {
      // Every section is upgraded before the bundle is assembled, so the first failing section
      // aborts the whole upgrade and no partial bundle is returned.
      try
      {
        var generalConfiguration = UpgradeGeneralConfiguration(previous.General);
        var ucmaAdaptorConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
        var foundationApiFeatureConfiguration = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
        var mobileChatFeatureConfiguration = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
        var webClientFeatureConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
        var addInsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);

        // The arguments follow the V174 constructor order, which puts the Foundation API section
        // first, not the order in which the sections were upgraded above.
        var result = new V174.Model.ConfigurationBundle(foundationApiFeatureConfiguration, generalConfiguration,
          ucmaAdaptorConfiguration, mobileChatFeatureConfiguration, webClientFeatureConfiguration,
          addInsConfiguration);
        return Task.FromResult(result);
      }
      catch (ArgumentException ex)
      {
        // This catch covers the throws from the enum mapping helpers below. It also catches
        // subclasses of ArgumentException, such as ArgumentNullException or
        // ArgumentOutOfRangeException, raised by any call made here. All of these are reported as
        // UnrecognizedValue.
        throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
          "Encountered an error upgrading configuration, see inner exception for details.", ex,
          UpgradeConfigurationFailureReason.UnrecognizedValue);
      }
      catch (Exception ex)
      {
        // Anything else is reported as Unknown, for example a NullReferenceException when a
        // section of the old bundle is null. In both catch blocks the original exception is kept
        // as the inner exception.
        throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
          "Encountered an error upgrading configuration, see inner exception for details.", ex,
          UpgradeConfigurationFailureReason.Unknown);
      }
    }
    #endregion

    /// <summary>
    /// Copies the general settings. Only the logging level and the supported modalities are mapped
    /// to V174 enum values, and the optional modalities are set here rather than read from the old
    /// bundle.
    /// </summary>
    private static GeneralConfiguration UpgradeGeneralConfiguration(V173.Model.GeneralConfiguration previous)
    {
      var logFileLocation = previous.LogFileLocation;
      var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
      var infoServicePort = previous.InfoServicePort;
      var isComposingStateEnabled = previous.IsComposingStateEnabled;
      // Select is deferred, so each modality is converted only when the sequence is enumerated;
      // the mechanism and platform lists elsewhere are instead materialized with ToList. A null
      // SupportedModalities throws ArgumentNullException here, which UpgradeAsync reports as
      // UnrecognizedValue.
      var supportedModalities = previous.SupportedModalities.Select(UpgradeSupportedModalitiesIdentifier);
      // Every upgraded configuration gets InstantMessaging as its optional modality, whatever the
      // old bundle held.
      var optionalModalities = SupportedModalitiesIdentifier.InstantMessaging.ToEnumerable();
      var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
      var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
      var maximumMessageLength = previous.MaximumMessageLength;
      var maximumStoryLength = previous.MaximumStoryLength;
      var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
      var licenseToken = previous.LicenseToken;
      var isHttpProxyEnabled = previous.IsHttpProxyEnabled;
      var systemProxyOption = previous.UseSystemDefaultProxy;
      var proxyAddress = previous.ProxyAddress;
      var proxyBypassList = previous.ProxyBypassList;

      // The constructor order differs from the extraction order above: logging level comes before
      // log file location, and the transfer limits come before the modalities. Parameters must be
      // matched by position when editing this call.
      var result = new GeneralConfiguration(loggingLevel, logFileLocation, infoServicePort,
        maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadFileSizeInKb,
        supportedModalities, optionalModalities, isComposingStateEnabled, maximumMessageLength,
        maximumStoryLength
        , licenseToken
        , isHttpProxyEnabled
        , systemProxyOption
        , proxyAddress
        , proxyBypassList);
      return result;
    }

    /// <summary>
    /// Copies the UCMA adaptor settings. The server version, the debug SIP authentication protocol
    /// and the certificate criteria go through mapping helpers, and one new V174 field is given a
    /// fixed value.
    /// </summary>
    private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(V173.Model.UcmaAdaptorConfiguration previous) 
    {
      var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
      var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
      var serverName = previous.ServerName;
      var serverPort = previous.ServerPort;
      var serverVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
      var isDebugTransportSecure = previous.IsDebugTransportSecure;
      var lookupServerAddress = previous.LookupServerAddress;
      var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
      var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
      var isDebugEnabled = previous.IsDebugEnabled;
      var certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.Certificate);
      var listenPort = previous.ListenPort;
      var isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
      var activeDirectoryForestName = previous.ActiveDirectoryForestName;
      var activeDirectoryServerName = previous.ActiveDirectoryServerName;
      var useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
      var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
      var activeDirectoryTimeout = previous.ActiveDirectoryTimeout;
      var useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
      var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
      var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
      var localPreferencesRepositoryLocation = previous.LocalPreferencesRepositoryDirectory;
      var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
      var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
      var activeDirectoryRestrictByGroupMembershipEnabled = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
      var activeDirectoryRestrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
      var localServerHostname = previous.LocalServerHostname;
      var saveConversationHistory = previous.IsConversationHistorySavingEnabled;
      var loadConversationHistory = previous.IsConversationHistoryLoadingEnabled;
      // The custom preferences repository directory is not read from the old bundle, so every
      // upgraded configuration starts with null here.
      var customPreferencesRepositoryDirectory = default(string);

      var result = new UcmaAdaptorConfiguration(isAutoProvisioningEnabled, autoProvisioningApplicationId, serverVersion, serverName, serverPort
        , listenPort
        , certificateSearchCriteria
        , isGroupChatAutoProvisioningEnabled
        , lookupServerAddress
        , isActiveDirectoryAutodiscoveryEnabled
        , activeDirectoryForestName
        , activeDirectoryServerName
        , useDefaultActiveDirectoryServerPort
        , activeDirectoryServerPort
        , activeDirectoryTimeout
        , useDefaultActiveDirectoryNamingContext
        , activeDirectoryNamingContext
        , activeDirectorySearchFilter
        , activeDirectoryDefaultDomain
        , activeDirectoryRestrictByGroupMembershipEnabled
        , activeDirectoryRestrictedGroupDistinguishedName
        , localPreferencesRepositoryLocation
        , localServerHostname
        , isDebugEnabled
        , isDebugTransportSecure
        , debugAuthenticationProtocol
        , groupChatSdkLoggingEnabled
        , saveConversationHistory
        , loadConversationHistory
        , customPreferencesRepositoryDirectory);
      return result;
    }

    /// <summary>
    /// Copies the Foundation API settings, mapping the authentication method enum and the HTTPS
    /// certificate criteria. The super user, port, HTTPS flag and encryption key are passed through
    /// unchanged.
    /// </summary>
    private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(V173.Model.FoundationApiFeatureConfiguration previous)
    {
      var superUser = previous.SuperUser;
      var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
      var port = previous.Port;
      var foundationApiCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
      var useHttps = previous.UseHttps;
      var encryptionKey = previous.EncryptionKey;

      var result = new FoundationApiFeatureConfiguration(superUser, authenticationMethod, port
        , foundationApiCertificate
        , useHttps
        , encryptionKey);
      return result;
    }

    /// <summary>
    /// Copies the mobile chat settings and renames several on the way; for example,
    /// IsLongpollingEnabled becomes the device registration HTTP polling flag and
    /// PoolingConnectionString becomes the database connection string. Five certificate criteria
    /// are converted, and one APNS flag is set here.
    /// </summary>
    private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(V173.Model.MobileChatFeatureConfiguration previous)
    {
      var hostname = previous.Hostname;
      var externalFileProxyBaseUrl = previous.ExternalFileDownloadServiceProxyBaseUrl;
      var sessionServiceProxyBaseUrl = previous.SessionServiceProxyBaseUrl;
      var sessionServicePort = previous.SessionServicePort;
      var socketServerPort = previous.SocketServerPort;
      var isSocketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
      var identificationServicePort = previous.IdentificationServicePort;
      var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
      var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
      var isIdentificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
      var identificationServiceCertificate = UpgradeCertificateSearchCriteria(previous.IdentificationServiceCertificate);
      var sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
      var isDeviceRegistrationHttpPollingModeEnabled = previous.IsLongpollingEnabled;
      var authenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
      // A null platform list stays null. Otherwise the list is built eagerly with ToList, so an
      // unknown platform throws inside UpgradeAsync. The Where and the second Select unwrap the
      // nullable results into plain identifiers, so [Apple, Android] becomes [Apple, Android].
      var platforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier)
                       .Where(identifier => identifier != null)
                       .Select(identifier => identifier.Value).ToList();
      var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
      var apnsHostname = previous.ApnsHostname;
      var apnsPort = previous.ApnsPort;
      var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
      // The APNS enabled flag is not read from the old bundle and is left null for every upgraded
      // configuration.
      var isApnsEnabled = default(bool?);
      var androidPushServiceUrl = previous.AndroidPushServiceUrl;
      var isDatabasePoolingEnabled = previous.PoolingEnabled;
      var databaseConnectionString = previous.PoolingConnectionString;
      var isSessionExpirationEnabled = previous.SessionExpirationEnabled;
      var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
      var isSessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
      var isCopyPasteTextDisabled = previous.CopyPasteDisabled;
      var isNotificationTextPreviewDisabled = previous.NotificationMessagePreviewDisabled;
      var isNotificationInformationDisabled = previous.NotificationConversationInformationDisabled;

      var result = new MobileChatFeatureConfiguration(hostname, socketServerPort, externalFileProxyBaseUrl, sessionServiceProxyBaseUrl, identificationServicePort
        , sessionServicePort
        , isSocketServerSecurityEnabled
        , socketServerCertificate
        , isIdentificationServiceSecurityEnabled
        , identificationServiceCertificate
        , sessionServiceOverrideConfiguration
        , isSessionServiceSecurityEnabled
        , sessionServiceCertificate
        , authenticationTokenSigningCertificate
        , platforms
        , apnsCertificate
        , apnsHostname
        , apnsPort
        , isApnsCertificateRevocationCheckDisabled
        , isApnsEnabled
        , isDeviceRegistrationHttpPollingModeEnabled
        , androidPushServiceUrl
        , isDatabasePoolingEnabled
        , databaseConnectionString
        , isSessionExpirationEnabled
        , sessionExpirationTimeoutInterval
        , isCopyPasteTextDisabled
        , isNotificationTextPreviewDisabled
        , isNotificationInformationDisabled);
      return result;
    }

    /// <summary>
    /// Copies the web client settings. It converts the authentication mechanism list, the Windows
    /// protocol and two certificate criteria, and normalizes the long-polling timeout.
    /// </summary>
    private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(V173.Model.WebClientFeatureConfiguration previous)
    {
      // A stored timeout of exactly 30 is replaced by null, and any other value is carried over:
      // 45 stays 45 and null stays null.
      var longPollingSessionTimeoutInSeconds = previous.LongPollingSessionTimeoutInSeconds is 30 ? default(int?) : previous.LongPollingSessionTimeoutInSeconds;
      var isHttpsEnabled = previous.UseHttps;
      var port = previous.Port;
      var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
      var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
      // A null list stays null. Otherwise each mechanism is converted immediately, so an unknown
      // one fails during this upgrade.
      var mechanisms = UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
      var windowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(previous.WindowsAuthenticationProtocol);
      var preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
      var webAuthenticationTokenSigningCertificate = UpgradeCertificateSearchCriteria(previous.AuthenticationTokenSigningCertificate);
      var logOffRedirectUrl = previous.LogOffRedirectUrl;
      var authenticationFailureRedirectUrl = previous.AuthenticationFailureRedirectUrl;
      var isAuthenticationMechanismSelectionEnabled = previous.IsAuthenticationMechanismSelectionEnabled;
      var webServiceBasePath = previous.WebServiceBasePath;

      // UseHttps from the old bundle becomes the isHttpsEnabled argument here. Positions again
      // follow the V174 constructor, not the extraction order.
      var result = new WebClientFeatureConfiguration(longPollingSessionTimeoutInSeconds, isHttpsEnabled, port, httpsCertificate, sessionTimeoutInSeconds,
        mechanisms, windowsAuthenticationProtocol, preAuthenticatedHttpHeaderName, webAuthenticationTokenSigningCertificate, logOffRedirectUrl, authenticationFailureRedirectUrl,
        isAuthenticationMechanismSelectionEnabled, webServiceBasePath);
      return result;
    }

    /// <summary>
    /// Both add-in settings are copied as they are, and the rewrite rules are passed on without any
    /// conversion.
    /// </summary>
    private static AddInsConfiguration UpgradeAddinsConfiguration(V173.Model.AddInsConfiguration previous)
    {
      var areAddinsEnabled = previous.AreAddinsEnabled;
      var addinRewriteRules = previous.AddinRewriteRules;

      var result = new AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
      return result;
    }

    /// <summary>
    /// Maps each of the four V173 logging levels to the V174 member of the same name, and maps null
    /// to null. Any other value falls through the switch and throws ArgumentException, which
    /// UpgradeAsync reports as UnrecognizedValue; an example is a number cast to the enum that
    /// matches no named member.
    /// </summary>
    private static LoggingLevel? UpgradeLoggingLevel(V173.Model.LoggingLevel? loggingLevel)
    {
      // This check lets GetValueOrDefault below be used without turning null into the enum's
      // default member.
      if (!loggingLevel.HasValue)
        return null;
      switch (loggingLevel.GetValueOrDefault())
      {
        case V173.Model.LoggingLevel.Error:
          return LoggingLevel.Error;
        case V173.Model.LoggingLevel.Info:
          return LoggingLevel.Info;
        case V173.Model.LoggingLevel.Verbose:
          return LoggingLevel.Verbose;
        case V173.Model.LoggingLevel.Warning:
          return LoggingLevel.Warning;
      }
      // The message includes the unrecognized value, so the inner exception names it.
      throw new ArgumentException(string.Format("Cannot upgrade unknown logging level '{0}'.", loggingLevel));
    }

    /// <summary>
    /// Follows the same pattern as the logging level: null maps to null, the four named versions
    /// map one to one, and anything else throws ArgumentException.
    /// </summary>
    private static UcmaServerVersion? UpgradeUcmaServerVersion(V173.Model.UcmaServerVersion? ucmaServerVersion)
    {
      if (!ucmaServerVersion.HasValue)
        return null;
      switch (ucmaServerVersion.GetValueOrDefault())
      {
        case V173.Model.UcmaServerVersion.Ocs2007R2:
          return UcmaServerVersion.Ocs2007R2;
        case V173.Model.UcmaServerVersion.Lync2010:
          return UcmaServerVersion.Lync2010;
        case V173.Model.UcmaServerVersion.Lync2013:
          return UcmaServerVersion.Lync2013;
        case V173.Model.UcmaServerVersion.SkypeForBusiness2015:
          return UcmaServerVersion.SkypeForBusiness2015;
      }
      throw new ArgumentException(string.Format("Cannot upgrade unknown UCMA server version '{0}'.", ucmaServerVersion));
    }

    /// <summary>
    /// Recognizes only Kerberos and Ntlm. Null returns null, and any other value throws
    /// ArgumentException.
    /// </summary>
    private static WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(V173.Model.WindowsAuthenticationProtocol? windowsAuthenticationProtocol)
    {
      if (!windowsAuthenticationProtocol.HasValue)
        return null;
      switch (windowsAuthenticationProtocol.GetValueOrDefault())
      {
        case V173.Model.WindowsAuthenticationProtocol.Kerberos:
          return WindowsAuthenticationProtocol.Kerberos;
        case V173.Model.WindowsAuthenticationProtocol.Ntlm:
          return WindowsAuthenticationProtocol.Ntlm;
      }
      throw new ArgumentException(string.Format("Cannot upgrade unknown web authentication method '{0}' as Windows authentication protocol.", windowsAuthenticationProtocol));
    }

    /// <summary>
    /// Returns null for a null input rather than an empty list, so the V174 constructor receives
    /// the same absence the old bundle had.
    /// </summary>
    private static IEnumerable<AuthenticationMechanism> UpgradeAuthenticationMechanisms(IEnumerable<V173.Model.AuthenticationMechanism> authenticationMechanisms)
    {
      return authenticationMechanisms?.Select(UpgradeAuthenticationMechanism)
        .ToList();
    }

    /// <summary>
    /// Password, PreAuthenticatedHttpHeader and Windows map one to one. Any other value throws
    /// ArgumentException, which aborts the whole bundle upgrade.
    /// </summary>
    private static AuthenticationMechanism UpgradeAuthenticationMechanism(V173.Model.AuthenticationMechanism authenticationMechanism)
    {
      switch (authenticationMechanism)
      {
        case V173.Model.AuthenticationMechanism.Password:
          return AuthenticationMechanism.Password;
        case V173.Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
          return AuthenticationMechanism.PreAuthenticatedHttpHeader;
        case V173.Model.AuthenticationMechanism.Windows:
          return AuthenticationMechanism.Windows;
      }
      throw new ArgumentException(string.Format("Cannot upgrade unknown authentication mechanism '{0}'.", authenticationMechanism));
    }

    /// <summary>
    /// This helper compares to null and then switches on the nullable directly. The constant cases
    /// match only non-null values, so the early return is what makes null yield null instead of
    /// reaching the throw.
    /// </summary>
    private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(V173.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
    {
      if (sipAuthenticationProtocol == null)
        return null;
      switch (sipAuthenticationProtocol)
      {
        case(V173.Model.SipAuthenticationProtocol.Kerberos):
          return SipAuthenticationProtocol.Kerberos;
        case (V173.Model.SipAuthenticationProtocol.Ntlm):
          return SipAuthenticationProtocol.Ntlm;
      }

      throw new ArgumentException(string.Format(
        "Cannot upgrade unknown SIP authentication protocol '{0}'.", sipAuthenticationProtocol));
    }

    /// <summary>
    /// Null criteria stay null. Otherwise the four lookup fields are copied into a new V174 object,
    /// and FindType, StoreLocation and StoreName are passed as they are, without the enum mapping
    /// the neighbouring helpers apply.
    /// </summary>
    private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(V173.Model.CertificateSearchCriteria certificateSearchCriteria)
    {
      if (certificateSearchCriteria == null) 
        return null;

      return new CertificateSearchCriteria(certificateSearchCriteria.FindValue, certificateSearchCriteria.FindType, certificateSearchCriteria.StoreLocation, certificateSearchCriteria.StoreName);
    }

    /// <summary>
    /// Manual, Ntlm and Windows map one to one, and null returns null. The default branch throws
    /// ArgumentException for anything else.
    /// </summary>
    private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(V173.Model.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
    {
      if (foundationApiAuthenticationMethod == null)
        return null;
      switch (foundationApiAuthenticationMethod)
      {
        case V173.Model.FoundationApiAuthenticationMethod.Manual:
          return FoundationApiAuthenticationMethod.Manual;
        case V173.Model.FoundationApiAuthenticationMethod.Ntlm:
          return FoundationApiAuthenticationMethod.Ntlm;
        case V173.Model.FoundationApiAuthenticationMethod.Windows:
          return FoundationApiAuthenticationMethod.Windows;
        default:
          throw new ArgumentException(string.Format("Cannot upgrade unknown Foundation API authentication method '{0}'.", foundationApiAuthenticationMethod));
      }
    }

    /// <summary>
    /// Takes a non-nullable value but returns a nullable one. The result is never null, because
    /// every value is either mapped to Android or Apple or rejected by the default branch.
    /// </summary>
    private static MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(V173.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
    {
      switch (mobileChatPlatformIdentifier)
      {
        case V173.Model.MobileChatPlatformIdentifier.Android:
          return MobileChatPlatformIdentifier.Android;
        case V173.Model.MobileChatPlatformIdentifier.Apple:
          return MobileChatPlatformIdentifier.Apple;
        default:
          throw new ArgumentException(string.Format("Cannot upgrade unknown Mobile Chat platform '{0}'.", mobileChatPlatformIdentifier));
      }
    }

    /// <summary>
    /// Maps the two modality identifiers from the V173 namespace, not its Model namespace, to V174.
    /// Any other value throws ArgumentException, but only when the deferred Select in
    /// UpgradeGeneralConfiguration is enumerated.
    /// </summary>
    private static SupportedModalitiesIdentifier UpgradeSupportedModalitiesIdentifier(V173.SupportedModalitiesIdentifier supportedModalitiesIdentifier)
    {
      switch (supportedModalitiesIdentifier)
      {
        case V173.SupportedModalitiesIdentifier.GroupChat:
          return SupportedModalitiesIdentifier.GroupChat;
        case V173.SupportedModalitiesIdentifier.InstantMessaging:
          return SupportedModalitiesIdentifier.InstantMessaging;
        default:
          throw new ArgumentException(string.Format("Cannot upgrade unknown supported modalities identifier '{0}'.", supportedModalitiesIdentifier));
      }
    }
  }
}
