/*
 * Converts a version 36 configuration bundle into a version 37 bundle by upgrading each of its
 * eight sections separately and then combining the results into the new bundle. UpgradeAsync calls
 * one method per section. Each of those copies plain values straight across and passes enum and
 * certificate values through small mapping helpers, which turn each previous-version member into
 * the current member of the same name. The helpers return null for null input and throw
 * ArgumentException for any value that has no case. UpgradeAsync wraps every failure in a
 * DataUpgradeException whose reason says whether an unrecognized value or something else caused
 * it.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37
{
  using System;
  using System.Linq;
  using System.Threading.Tasks;
  using Common.Data;
  using Model;
  using PreviousData = V36.Model;


  /// <summary>Upgrade logic for configuration at version 36 to configuration at version 37.</summary>
  internal sealed class ConfigurationUpgrader : IUpgrader<PreviousData.ConfigurationBundle, ConfigurationBundle>
  {
    /// <inheritdoc/>
    public Task<ConfigurationBundle> UpgradeAsync(PreviousData.ConfigurationBundle previous)
    {
      // The try block covers every section upgrade and the construction of the bundle, so a
      // failure at any step becomes a DataUpgradeException. Because the method is not marked
      // async, that exception is thrown directly to the caller. It is not stored in a faulted
      // Task.
      try
      {
        // Sections are upgraded one at a time in this order, and the first one that throws stops
        // the rest. If the previous bundle or one of its sections is null, reading a member from
        // it throws NullReferenceException, which the general catch below reports as Unknown.
        var generalConfiguration = UpgradeGeneralConfiguration(previous.General);
        var ucmaAdaptorConfiguration = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
        var mindAlignAdaptorConfiguration = UpgradeMindAlignAdaptorConfiguation(previous.MindAlignAdaptor);
        var foundationApiFeatureConfiguration = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
        var mobileChatFeatureConfiguration = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
        var sharePointFeatureConfiguration = UpgradeSharePointFeatureConfiguration(previous.SharePointFeature);
        var webClientFeatureConfiguration = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature);
        var addInsConfiguration = UpgradeAddinsConfiguration(previous.AddIns);

        // Named arguments bind by parameter name, so the order here does not need to match the
        // constructor's parameter order. Every argument is an already computed local, so the order
        // in which they are evaluated has no effect.
        var upgradedConfiguration = new ConfigurationBundle(
          foundationApiFeatureConfiguration: foundationApiFeatureConfiguration,
          generalConfiguration: generalConfiguration,
          ucmaAdaptorConfiguration: ucmaAdaptorConfiguration,
          mindAlignAdaptorConfiguration: mindAlignAdaptorConfiguration,
          mobileChatFeatureConfiguration: mobileChatFeatureConfiguration,
          sharePointFeatureConfiguration: sharePointFeatureConfiguration,
          webClientFeatureConfiguration: webClientFeatureConfiguration,
          addInsConfiguration: addInsConfiguration);

        // Task.FromResult returns a task that has already completed. The whole upgrade runs
        // synchronously on the calling thread before the caller can await anything.
        return Task.FromResult(upgradedConfiguration);
      }
      catch (ArgumentException exception)
      {
        // The ArgumentException thrown by the default branch of a mapping helper ends up here. An
        // example is a stored logging level outside the four members that helper knows. Derived
        // types such as ArgumentNullException and ArgumentOutOfRangeException also match this
        // clause, and the original exception is kept as the inner exception.
        throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
          "Encountered an error upgrading configuration, see inner exception for details.",
          exception,
          UpgradeConfigurationFailureReason.UnrecognizedValue);
      }
      catch (Exception exception)
      {
        // Any other exception, such as a NullReferenceException from a missing section, is
        // reported as Unknown. This clause must come after the ArgumentException clause. C#
        // rejects the reverse order because the specific clause could never be reached.
        throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
          "Encountered an error upgrading configuration, see inner exception for details.",
          exception,
          UpgradeConfigurationFailureReason.Unknown);
      }
    }


    /// <summary>
    /// Most general values are copied as read. The logging level and adaptor type go through their
    /// nullable mappers, so a null stored value stays null and an unknown value throws
    /// ArgumentException.
    /// </summary>
    private static GeneralConfiguration UpgradeGeneralConfiguration(PreviousData.GeneralConfiguration previous)
    {
      var logFileLocation = previous.LogFileLocation;
      var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
      var adaptorType = UpgradeAdaptorType(previous.AdaptorType);
      var infoServicePort = previous.InfoServicePort;
      var isComposingStateEnabled = previous.IsComposingStateEnabled;
      var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
      var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
      var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
      var maximumMessageLength = previous.MaximumMessageLength;
      var maximumStoryLength = previous.MaximumStoryLength;
      var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;

      // No value is read from the previous general configuration for the license token. Every
      // upgraded bundle therefore starts with a null license token.
      var upgraded = new GeneralConfiguration(
        loggingLevel: loggingLevel,
        logFileLocation: logFileLocation,
        adaptorType: adaptorType,
        infoServicePort: infoServicePort,
        maximumConcurrentDownloads: maximumConcurrentDownloads,
        maximumConcurrentUploads: maximumConcurrentUploads,
        maximumUploadFileSizeInKb: maximumUploadFileSizeInKb,
        isInstantMessagingDisabled: isInstantMessagingDisabled,
        isComposingStateEnabled: isComposingStateEnabled,
        maximumMessageLength: maximumMessageLength,
        maximumStoryLength: maximumStoryLength,
        licenseToken: null);
      return upgraded;
    }

    /// <summary>
    /// Upgrades the UCMA adaptor section. Server version, debug transport type and debug
    /// authentication protocol each go through their own nullable mapper, and the certificate goes
    /// through UpgradeCertificateSearchCriteria. All other values are copied unchanged.
    /// </summary>
    private static UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(PreviousData.UcmaAdaptorConfiguration previous)
    {
      var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
      var autoProvisioningApplicationId = previous.AutoProvisioningApplicationId;
      var serverName = previous.ServerName;
      var serverPort = previous.ServerPort;
      // Despite its name, this local holds whichever of the four known server versions was stored,
      // or null.
      var ocsServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
      var debugTransportType = UpgradeTransportType(previous.DebugTransportType);
      var lookupServerAddress = previous.LookupServerAddress;
      var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
      var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
      var isDebugEnabled = previous.IsDebugEnabled;
      var certificateSearchCriteria = UpgradeCertificateSearchCriteria(previous.Certificate);
      var allowMultipleActiveDirectoryLogOnForests = previous.AllowMultipleActiveDirectoryLogOnForests;
      var listenPort = previous.ListenPort;
      var isActiveDirectoryAutodiscoveryEnabled = previous.IsActiveDirectoryAutodiscoveryEnabled;
      var activeDirectoryForestName = previous.ActiveDirectoryForestName;
      var activeDirectoryServerName = previous.ActiveDirectoryServerName;
      var useDefaultActiveDirectoryServerPort = previous.UseDefaultActiveDirectoryServerPort;
      var activeDirectoryServerPort = previous.ActiveDirectoryServerPort;
      var useDefaultActiveDirectoryNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
      var activeDirectoryNamingContext = previous.ActiveDirectoryNamingContext;
      var activeDirectorySearchFilter = previous.ActiveDirectorySearchFilter;
      var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
      var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
      var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;
      return new UcmaAdaptorConfiguration(
        isAutoProvisioningEnabled: isAutoProvisioningEnabled,
        autoProvisioningApplicationId: autoProvisioningApplicationId,
        serverVersion: ocsServerVersion,
        serverName: serverName,
        serverPort: serverPort,
        listenPort: listenPort,
        certificate: certificateSearchCriteria,
        isGroupChatAutoProvisioningEnabled: isGroupChatAutoProvisioningEnabled,
        lookupServerAddress: lookupServerAddress,
        isActiveDirectoryAutodiscoveryEnabled: isActiveDirectoryAutodiscoveryEnabled,
        activeDirectoryForestName: activeDirectoryForestName,
        activeDirectoryServerName: activeDirectoryServerName,
        useDefaultActiveDirectoryServerPort: useDefaultActiveDirectoryServerPort,
        activeDirectoryServerPort: activeDirectoryServerPort,
        useDefaultActiveDirectoryNamingContext: useDefaultActiveDirectoryNamingContext,
        activeDirectoryNamingContext: activeDirectoryNamingContext,
        allowMultipleActiveDirectoryLogOnForests: allowMultipleActiveDirectoryLogOnForests,
        activeDirectorySearchFilter: activeDirectorySearchFilter,
        activeDirectoryDefaultDomain: activeDirectoryDefaultDomain,
        localPreferencesRepositoryDirectory: localPreferencesRepositoryDirectory,
        isDebugEnabled: isDebugEnabled,
        debugTransportType: debugTransportType,
        debugAuthenticationProtocol: debugAuthenticationProtocol,
        groupChatSdkLoggingEnabled: groupChatSdkLoggingEnabled);
    }

    /// <summary>
    /// Upgrades the MindAlign section, which has no enum or certificate values. All fifteen values
    /// are copied as read, so the code in this method throws no ArgumentException of its own.
    /// </summary>
    private static MindAlignAdaptorConfiguration UpgradeMindAlignAdaptorConfiguation(PreviousData.MindAlignAdaptorConfiguration previous)
    {
      var loginServerHost = previous.LoginServerHost;
      var loginServerPort = previous.LoginServerPort;
      var messagingServerHost = previous.MessagingServerHost;
      var messagingServerPort = previous.MessagingServerPort;
      var tomcatHost = previous.TomcatHost;
      var tomcatPort = previous.TomcatPort;
      var useHttps = previous.UseHttps;
      var useWebService = previous.UseWebService;
      var domain = previous.Domain;
      var tokenLifetimeMinutes = previous.TokenLifetimeMinutes;
      var tokenGeneratingUserName = previous.TokenGeneratingUserName;
      var tokenGeneratingPassword = previous.TokenGeneratingPassword;
      var ssoIssuer = previous.SsoIssuer;
      var serverPrivateKey = previous.ServerPrivateKey;
      var databaseConnectionString = previous.DatabaseConnectionString;
      return new MindAlignAdaptorConfiguration(
        loginServerHost: loginServerHost,
        loginServerPort: loginServerPort,
        messagingServerHost: messagingServerHost,
        messagingServerPort: messagingServerPort,
        tomcatHost: tomcatHost,
        tomcatPort: tomcatPort,
        useHttps: useHttps,
        useWebService: useWebService,
        domain: domain,
        tokenLifetimeMinutes: tokenLifetimeMinutes,
        tokenGeneratingUserName: tokenGeneratingUserName,
        tokenGeneratingPassword: tokenGeneratingPassword,
        ssoIssuer: ssoIssuer,
        serverPrivateKey: serverPrivateKey,
        databaseConnectionString: databaseConnectionString);
    }

    /// <summary>
    /// The authentication method maps among Manual, Ntlm and Windows. The HTTPS certificate is
    /// rebuilt by the certificate helper and passed to the constructor parameter
    /// httpsCertificateSearchCriteria. The remaining four values are copied.
    /// </summary>
    private static FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(PreviousData.FoundationApiFeatureConfiguration previous)
    {
      var superUser = previous.SuperUser;
      var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
      var port = previous.Port;
      var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
      var useHttps = previous.UseHttps;
      var encryptionKey = previous.EncryptionKey;
      var configuration = new FoundationApiFeatureConfiguration(
        superUser: superUser,
        authenticationMethod: authenticationMethod,
        port: port,
        httpsCertificateSearchCriteria: httpsCertificate,
        useHttps: useHttps,
        encryptionKey: encryptionKey);
      return configuration;
    }

    /// <summary>
    /// Upgrades the mobile chat section. The security and APNS certificates go through the
    /// certificate helper, the two BlackBerry push connection types go through the shared mapper,
    /// and the platform list is mapped element by element. Everything else is copied.
    /// </summary>
    private static MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(PreviousData.MobileChatFeatureConfiguration previous)
    {
      var hostname = previous.Hostname;
      var socketServerPort = previous.SocketServerPort;
      var challengeResponseProxyUrl = previous.ChallengeResponseProxyUrl;
      var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
      var webServicePort = previous.WebServicePort;
      var fileServerPort = previous.FileServerPort;
      var securityEnabled = previous.SecurityEnabled;
      var securityCertificate = UpgradeCertificateSearchCriteria(previous.SecurityCertificate);
      var blackBerryMdsPushServiceUrl = previous.BlackBerryMdsPushServiceUrl;
      var blackBerryDeviceTargetPort = previous.BlackBerryDeviceTargetPort;
      var activeDirectoryLdapPath = previous.ActiveDirectoryLdapPath;
      // The null-conditional operator keeps a missing list as null, and an empty list gives an
      // empty list. ToList runs every element through the mapper right away, inside the try block.
      // A lazy Select would delay any ArgumentException until the list was enumerated later,
      // outside the catch. For example, a list of Android and Apple becomes a new two-element list
      // of the same-named current members.
      var supportedPlatforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier).ToList();
      var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
      var apnsHostname = previous.ApnsHostname;
      var apnsPort = previous.ApnsPort;
      var blackBerry10MdsPushServiceUrl = previous.BlackBerry10MdsPushServiceUrl;
      var blackBerry10DeviceTargetPort = previous.BlackBerry10DeviceTargetPort;
      // Both BlackBerry connection types use the same helper. Each is handled on its own, so one
      // can be null while the other has a value.
      var blackBerryPushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerryPushConnectionType);
      var blackBerry10PushConnectionType = UpgradeBlackBerryPushConnectionType(previous.BlackBerry10PushConnectionType);
      var androidPushServiceUrl = previous.AndroidPushServiceUrl;
      var poolingEnabled = previous.PoolingEnabled;
      var poolingConnectionString = previous.PoolingConnectionString;
      return new MobileChatFeatureConfiguration(
        hostName: hostname,
        socketServerPort: socketServerPort,
        challengeResponseProxyUrl: challengeResponseProxyUrl,
        fileServerProxyBaseUrl: fileServerProxyBaseUrl,
        webServicePort: webServicePort,
        fileServerPort: fileServerPort,
        securityEnabled: securityEnabled,
        securityCertificate: securityCertificate,
        blackBerryMdsPushServiceUrl: blackBerryMdsPushServiceUrl,
        blackBerryDeviceTargetPort: blackBerryDeviceTargetPort,
        blackBerry10MdsPushServiceUrl: blackBerry10MdsPushServiceUrl,
        blackBerry10DeviceTargetPort: blackBerry10DeviceTargetPort,
        activeDirectoryLdapPath: activeDirectoryLdapPath,
        supportedPlatforms: supportedPlatforms,
        apnsCertificate: apnsCertificate,
        apnsHostName: apnsHostname,
        apnsPort: apnsPort,
        blackBerryPushConnectionType: blackBerryPushConnectionType,
        blackBerry10PushConnectionType: blackBerry10PushConnectionType,
        androidPushServiceUrl: androidPushServiceUrl,
        poolingEnabled: poolingEnabled,
        poolingConnectionString: poolingConnectionString);
    }

    /// <summary>
    /// This call uses positional arguments, so port, single sign-on certificate and authorized
    /// hosts must stay in the constructor's parameter order.
    /// </summary>
    private static SharePointFeatureConfiguration UpgradeSharePointFeatureConfiguration(PreviousData.SharePointFeatureConfiguration previous)
    {
      var port = previous.Port;
      var singleSignOnCertificate = UpgradeCertificateSearchCriteria(previous.SingleSignOnCertificate);
      var authorizedHosts = previous.AuthorizedHosts;
      return new SharePointFeatureConfiguration(port, singleSignOnCertificate, authorizedHosts);
    }

    /// <summary>
    /// Upgrades the web client section. Authentication method, theme and view go through their
    /// nullable mappers, and the HTTPS certificate goes through the certificate helper. The
    /// remaining values are copied.
    /// </summary>
    private static WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(PreviousData.WebClientFeatureConfiguration previous)
    {
      var authenticationMethod = UpgradeWebAuthenticationMethod(previous.AuthenticationMethod);
      var chatRoomUserLimit = previous.ChatRoomUserLimit;
      var exampleUserName = previous.ExampleUserName;
      var savePreferenceIntervalInSeconds = previous.SavePreferenceIntervalInSeconds;
      var longPollingTimeoutInSeconds = previous.LongPollingTimeoutInSeconds;
      var logoutWhenIdle = previous.LogoutWhenIdle;
      var idleTimeout = previous.IdleTimeout;
      var defaultUserName = previous.DefaultUserName;
      var useSso = previous.UseSso;
      var helpUrl = previous.HelpUrl;
      var splashScreenUrl = previous.SplashScreenUrl;
      var productName = previous.ProductName;
      var platformName = previous.PlatformName;
      var useHttps = previous.UseHttps;
      var port = previous.Port;
      var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
      var enableThreading = previous.EnableThreading;
      var enableProfilePictures = previous.EnableProfilePictures;
      var enableVersionSwitching = previous.EnableVersionSwitching;
      var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
      var welcomeMessageText = previous.WelcomeMessageText;
      var welcomeMessageLink = previous.WelcomeMessageLink;
      var theme = UpgradeWebClientTheme(previous.Theme);
      var view = UpgradeWebClientView(previous.View);
      return new WebClientFeatureConfiguration(
        port: port,
        chatRoomUserLimit: chatRoomUserLimit,
        exampleUserName: exampleUserName,
        savePreferencesIntervalInSeconds: savePreferenceIntervalInSeconds,
        longPollingTimeoutInSeconds: longPollingTimeoutInSeconds,
        defaultUserName: defaultUserName,
        useSso: useSso,
        helpUrl: helpUrl,
        splashScreenUrl: splashScreenUrl,
        productName: productName,
        platformName: platformName,
        useHttps: useHttps,
        httpsCertificate: httpsCertificate,
        enableThreading: enableThreading,
        enableProfilePictures: enableProfilePictures,
        enableVersionSwitching: enableVersionSwitching,
        sessionTimeoutInSeconds: sessionTimeoutInSeconds,
        welcomeMessageText: welcomeMessageText,
        welcomeMessageLink: welcomeMessageLink,
        theme: theme,
        view: view,
        logoutWhenIdle: logoutWhenIdle,
        idleTimeout: idleTimeout,
        authenticationMethod: authenticationMethod);
    }

    /// <summary>
    /// Positional arguments again: the enabled flag comes before the rewrite rules, matching the
    /// constructor's parameter order.
    /// </summary>
    private static AddInsConfiguration UpgradeAddinsConfiguration(PreviousData.AddInsConfiguration previous)
    {
      var areAddinsEnabled = previous.AreAddinsEnabled;
      var addinRewriteRules = previous.AddinRewriteRules;
      return new AddInsConfiguration(areAddinsEnabled, addinRewriteRules);
    }


    /// <summary>
    /// All the nullable mappers below follow the same pattern. The HasValue check returns null
    /// first, so the default branch only sees a non-null value with no matching case. For example,
    /// an integer cast to the previous enum outside Ntlm and Windows throws ArgumentException,
    /// which UpgradeAsync reports as UnrecognizedValue.
    /// </summary>
    private static WebAuthenticationMethod? UpgradeWebAuthenticationMethod(PreviousData.WebAuthenticationMethod? authenticationMethod)
    {
      if (!authenticationMethod.HasValue) { return null; }

      switch (authenticationMethod)
      {
        case PreviousData.WebAuthenticationMethod.Ntlm:
          return WebAuthenticationMethod.Ntlm;
        case PreviousData.WebAuthenticationMethod.Windows:
          return WebAuthenticationMethod.Windows;
        default:
          throw new ArgumentException($"Cannot upgrade unknown web authentication method '{authenticationMethod}'.");
      }
    }

    /// <summary>
    /// Maps the four logging levels Error, Info, Verbose and Warning by name. Any other non-null
    /// value throws.
    /// </summary>
    private static LoggingLevel? UpgradeLoggingLevel(PreviousData.LoggingLevel? loggingLevel)
    {
      if (!loggingLevel.HasValue) { return null; }

      switch (loggingLevel)
      {
        case PreviousData.LoggingLevel.Error:
          return LoggingLevel.Error;
        case PreviousData.LoggingLevel.Info:
          return LoggingLevel.Info;
        case PreviousData.LoggingLevel.Verbose:
          return LoggingLevel.Verbose;
        case PreviousData.LoggingLevel.Warning:
          return LoggingLevel.Warning;
        default:
          throw new ArgumentException($"Cannot upgrade unknown logging level '{loggingLevel}'.");
      }
    }

    /// <summary>
    /// Only the Ucma and MindAlign adaptor types are recognized. Any other value throws
    /// ArgumentException.
    /// </summary>
    private static AdaptorType? UpgradeAdaptorType(PreviousData.AdaptorType? adaptorType)
    {
      if (!adaptorType.HasValue) { return null; }

      switch (adaptorType)
      {
        case PreviousData.AdaptorType.Ucma:
          return AdaptorType.Ucma;
        case PreviousData.AdaptorType.MindAlign:
          return AdaptorType.MindAlign;
        default:
          throw new ArgumentException($"Cannot upgrade unknown adaptor type '{adaptorType}'.");
      }
    }

    /// <summary>
    /// Maps the four server versions one to one. A member that exists in the previous enum but has
    /// no case here falls to the default branch and throws, so the upgrade fails instead of
    /// guessing a version.
    /// </summary>
    private static UcmaServerVersion? UpgradeUcmaServerVersion(PreviousData.UcmaServerVersion? ucmaServerVersion)
    {
      if (!ucmaServerVersion.HasValue) { return null; }

      switch (ucmaServerVersion)
      {
        case PreviousData.UcmaServerVersion.Ocs2007R2:
          return UcmaServerVersion.Ocs2007R2;
        case PreviousData.UcmaServerVersion.Lync2010:
          return UcmaServerVersion.Lync2010;
        case PreviousData.UcmaServerVersion.Lync2013:
          return UcmaServerVersion.Lync2013;
        case PreviousData.UcmaServerVersion.SkypeForBusiness2015:
          return UcmaServerVersion.SkypeForBusiness2015;
        default:
          throw new ArgumentException($"Cannot upgrade unknown UCMA server version '{ucmaServerVersion}'.");
      }
    }

    /// <summary>
    /// Tcp and Tls are the only transport types with cases here.
    /// </summary>
    private static TransportType? UpgradeTransportType(PreviousData.TransportType? transportType)
    {
      if (!transportType.HasValue) { return null; }

      switch (transportType)
      {
        case PreviousData.TransportType.Tcp:
          return TransportType.Tcp;
        case PreviousData.TransportType.Tls:
          return TransportType.Tls;
        default:
          throw new ArgumentException($"Cannot upgrade unknown transport type '{transportType}'.");
      }
    }

    /// <summary>
    /// Kerberos and Ntlm are the only SIP authentication protocols with cases here.
    /// </summary>
    private static SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(PreviousData.SipAuthenticationProtocol? sipAuthenticationProtocol)
    {
      if (!sipAuthenticationProtocol.HasValue) { return null; }

      switch (sipAuthenticationProtocol)
      {
        case PreviousData.SipAuthenticationProtocol.Kerberos:
          return SipAuthenticationProtocol.Kerberos;
        case PreviousData.SipAuthenticationProtocol.Ntlm:
          return SipAuthenticationProtocol.Ntlm;
        default:
          throw new ArgumentException($"Cannot upgrade unknown SIP authentication protocol '{sipAuthenticationProtocol}'.");
      }
    }

    /// <summary>
    /// Handles both the BlackBerry and BlackBerry 10 push connection types. Bes and Bis are the
    /// only recognized values.
    /// </summary>
    private static BlackBerryPushConnectionType? UpgradeBlackBerryPushConnectionType(PreviousData.BlackBerryPushConnectionType? blackBerryPushConnectionType)
    {
      if (!blackBerryPushConnectionType.HasValue) { return null; }

      switch (blackBerryPushConnectionType)
      {
        case PreviousData.BlackBerryPushConnectionType.Bes:
          return BlackBerryPushConnectionType.Bes;
        case PreviousData.BlackBerryPushConnectionType.Bis:
          return BlackBerryPushConnectionType.Bis;
        default:
          throw new ArgumentException($"Cannot upgrade unknown BlackBerry push connection type '{blackBerryPushConnectionType}'.");
      }
    }

    /// <summary>
    /// Certificate criteria are a reference type, so the null check returns null for a missing
    /// certificate instead of throwing. Otherwise a new object is built from the four properties in
    /// positional order: find value, find type, store location, store name. These values are passed
    /// without conversion, so the code only compiles while both versions accept the same types for
    /// them.
    /// </summary>
    private static CertificateSearchCriteria UpgradeCertificateSearchCriteria(PreviousData.CertificateSearchCriteria certificateSearchCriteria)
    {
      if (certificateSearchCriteria == null) { return null; }

      return new CertificateSearchCriteria(
        certificateSearchCriteria.FindValue,
        certificateSearchCriteria.FindType,
        certificateSearchCriteria.StoreLocation,
        certificateSearchCriteria.StoreName);
    }

    /// <summary>
    /// Maps the three Foundation API authentication methods Manual, Ntlm and Windows by name.
    /// </summary>
    private static FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(PreviousData.FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
    {
      if (!foundationApiAuthenticationMethod.HasValue) { return null; }

      switch (foundationApiAuthenticationMethod)
      {
        case PreviousData.FoundationApiAuthenticationMethod.Manual:
          return FoundationApiAuthenticationMethod.Manual;
        case PreviousData.FoundationApiAuthenticationMethod.Ntlm:
          return FoundationApiAuthenticationMethod.Ntlm;
        case PreviousData.FoundationApiAuthenticationMethod.Windows:
          return FoundationApiAuthenticationMethod.Windows;
        default:
          throw new ArgumentException($"Cannot upgrade unknown Foundation API authentication method '{foundationApiAuthenticationMethod}'.");
      }
    }

    /// <summary>
    /// The parameter is not nullable because this method is passed as a method group to Select over
    /// the platform list, so there is no HasValue check. Android, Apple, BlackBerry and
    /// BlackBerry10 map by name, and any other value throws ArgumentException.
    /// </summary>
    private static MobileChatPlatformIdentifier UpgradeMobileChatPlatformIdentifier(PreviousData.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
    {
      switch (mobileChatPlatformIdentifier)
      {
        case PreviousData.MobileChatPlatformIdentifier.Android:
          return MobileChatPlatformIdentifier.Android;
        case PreviousData.MobileChatPlatformIdentifier.Apple:
          return MobileChatPlatformIdentifier.Apple;
        case PreviousData.MobileChatPlatformIdentifier.BlackBerry:
          return MobileChatPlatformIdentifier.BlackBerry;
        case PreviousData.MobileChatPlatformIdentifier.BlackBerry10:
          return MobileChatPlatformIdentifier.BlackBerry10;
        default:
          throw new ArgumentException($"Cannot upgrade unknown Mobile Chat platform '{mobileChatPlatformIdentifier}'.");
      }
    }

    /// <summary>
    /// Classic and Lync are the only web client themes with cases here.
    /// </summary>
    private static WebClientTheme? UpgradeWebClientTheme(PreviousData.WebClientTheme? webClientTheme)
    {
      if (!webClientTheme.HasValue) { return null; }

      switch (webClientTheme)
      {
        case PreviousData.WebClientTheme.Classic:
          return WebClientTheme.Classic;
        case PreviousData.WebClientTheme.Lync:
          return WebClientTheme.Lync;
        default:
          throw new ArgumentException($"Cannot upgrade unknown web client theme '{webClientTheme}'.");
      }
    }

    /// <summary>
    /// Classic and Streams are the only web client views with cases here. Any other non-null value
    /// throws ArgumentException, which UpgradeAsync reports as UnrecognizedValue.
    /// </summary>
    private static WebClientView? UpgradeWebClientView(PreviousData.WebClientView? webClientView)
    {
      if (!webClientView.HasValue) { return null; }

      switch (webClientView)
      {
        case PreviousData.WebClientView.Classic:
          return WebClientView.Classic;
        case PreviousData.WebClientView.Streams:
          return WebClientView.Streams;
        default:
          throw new ArgumentException($"Cannot convert unknown web client view '{webClientView}'.");
      }
    }
  }
}
