namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171
{
    using Common.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Upgrades the configuration of CaldaVex for Lync from version 1.6.0 of the Management Tool to version 1.7.1.
    /// </summary>
    internal sealed class ConfigurationUpgrader : IUpgrader<V169.Model.ConfigurationBundle, Model.ConfigurationBundle>
    {
        /// <summary>
        /// Upgrades the provided configuration into its consituent components as per CaldaVex for Lync version 1.7.1.
        /// </summary>
        /// <param name="previous">
        /// The configuration of CaldaVex for Lync, as per version 1.6.0 of the Management Tool.
        /// </param>
        /// <returns>
        /// An awaitable object that represents the asynchronous operation; it can be awaited to obtain the
        /// configuration of CaldaVex for Lync, as per version 1.7.1 of the Management Tool.
        /// </returns>
        /// <exception cref="DataUpgradeException{UpgradeConfigurationFailureReason}">
        /// <para>An error occurred upgrading the provided configuration. The control reason for the error is
        /// specified as one of the following values:</para>
        /// <para>- <see cref="UpgradeConfigurationFailureReason.UnrecognizedValue"/>: An existing value in the
        /// previous configuration cannot be mapped to any known value in the new configuration.</para>
        /// </exception>
        public Task<Model.ConfigurationBundle> UpgradeAsync(
            V169.Model.ConfigurationBundle previous)
        {
            try
            {
                var general = UpgradeGeneralConfiguration(previous.General);
                var ucmaAdaptor = UpgradeUcmaAdaptorConfiguration(previous.UcmaAdaptor);
                var foundationApiFeature = UpgradeFoundationApiFeatureConfiguration(previous.FoundationApiFeature);
                var mobileChatFeature = UpgradeMobileChatFeatureConfiguration(previous.MobileChatFeature);
                // The web client step must run after the UCMA adaptor step. It takes the already
                // upgraded adaptor configuration so that it can fall back to that adaptor's
                // certificate when choosing the authentication token signing certificate.
                var webClientFeature = UpgradeWebClientFeatureConfiguration(previous.WebClientFeature, ucmaAdaptor);
                var addIns = UpgradeAddinsConfiguration(previous.AddIns);
                var current = new Model.ConfigurationBundle(
                    foundationApiFeature,
                    general,
                    ucmaAdaptor,
                    mobileChatFeature,
                    webClientFeature,
                    addIns);
                // No step here awaits anything, and the method is not marked async. Any exception
                // is therefore thrown directly from the call to UpgradeAsync rather than stored in
                // a faulted task.
                return Task.FromResult(current);
            }
            catch (ArgumentException ex)
            {
                // ArgumentException is caught before Exception so that a rejected enum value, or a
                // missing signing certificate, is reported as UnrecognizedValue. C# requires the
                // more derived catch clause to come first. ArgumentNullException also derives from
                // ArgumentException, so a null argument rejected by any of the model constructors
                // is reported as UnrecognizedValue too.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.UnrecognizedValue);
            }
            catch (Exception ex)
            {
                // Any other failure, such as a NullReferenceException when a whole section of the
                // previous bundle is null, is wrapped with reason Unknown. The original exception
                // is kept as the inner exception.
                throw new DataUpgradeException<UpgradeConfigurationFailureReason>(
                    "Encountered an error upgrading configuration, see inner exception for details.",
                    ex,
                    UpgradeConfigurationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Upgrades the provided configuration of the 'add-ins' subsystem as per CaldaVex for Lync version 1.6.0
        /// of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="previous">
        /// The configuration of the 'add-ins' subsystem of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the 'add-ins' subsystem of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.AddInsConfiguration UpgradeAddinsConfiguration(
            V169.Model.AddInsConfiguration previous)
        {
            // Both values are passed through without conversion, so the rewrite rules reach the
            // new model exactly as the previous configuration held them.
            var current = new Model.AddInsConfiguration(previous.AreAddinsEnabled, previous.AddinRewriteRules);
            return current;
        }

        /// <summary>
        /// Upgrades the provided configuration of the 'authentication token signing certificate' setting as per
        /// CaldaVex for Lync version 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="httpsCertificate">
        /// The configuration of the HTTPS certificate of the Foundation API subsystem of CaldaVex for Lync, as per
        /// version 1.7.1 of the Management Tool.
        /// </param>
        /// <param name="ucmaCertificate">
        /// The configuration of the local server certificate of the UCMA Host Adaptor subsystem of CaldaVex for
        /// Lync, as per version 1.7.1 of the Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the 'authentication token signing certificate' setting of CaldaVex for Lync, as
        /// per version 1.7.1 of the Management Tool.
        /// </returns>
        private static Model.CertificateSearchCriteria UpgradeAuthenticationTokenSigningCertificate(
            Model.CertificateSearchCriteria httpsCertificate,
            Model.CertificateSearchCriteria ucmaCertificate)
        {
            // The HTTPS certificate of the web client takes precedence. For example, if both the
            // web client HTTPS certificate and the UCMA certificate are set, the HTTPS one is used
            // and the UCMA one is ignored.
            if (httpsCertificate != null)
            {
                return httpsCertificate;
            }

            // The UCMA local server certificate is used only when the web client has no HTTPS
            // certificate.
            if (ucmaCertificate != null)
            {
                return ucmaCertificate;
            }

            // With neither certificate set, no signing certificate can be chosen. This
            // ArgumentException makes the whole upgrade fail with reason UnrecognizedValue. No
            // partial bundle is returned.
            throw new ArgumentException(
                "Cannot upgrade authentication token signing certificate as neither HTTPS certificate nor UCMA "
                + "certificate is set.");
        }

        /// <summary>
        /// Upgrades the provided configuration of the Web authentication method as per CaldaVex for Lync version
        /// 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="authenticationMethod">
        /// The configuration of the Web authentication method of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the Web authentication method of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="authenticationMethod"/> contains a value which this upgrader does not know how to
        /// upgrade.
        /// </exception>
        private static Model.WebAuthenticationMethod? UpgradeWebAuthenticationMethod(
            V169.Model.WebAuthenticationMethod? authenticationMethod)
        {
            // A null setting passes through as null. Only a non-null value outside the known
            // members is rejected.
            if (authenticationMethod == null)
            {
                return null;
            }

            // The switch compares the nullable value against each enum constant. An integer cast
            // into the enum that matches no case falls through to the throw below.
            switch (authenticationMethod)
            {
                case V169.Model.WebAuthenticationMethod.Ntlm:
                    return Model.WebAuthenticationMethod.Ntlm;
                case V169.Model.WebAuthenticationMethod.Windows:
                    return Model.WebAuthenticationMethod.Windows;
            }

            // This is reached only for a defined-but-unmapped or out-of-range value. The caller
            // turns it into UnrecognizedValue.
            throw new ArgumentException(
                string.Format("Cannot upgrade unknown web authentication method '{0}'.", authenticationMethod));
        }

        /// <summary>
        /// Upgrades the provided configuration of the event logging level as per CaldaVex for Lync version 1.6.0 of the
        /// Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="loggingLevel">
        /// The configuration of the event logging level of CaldaVex for Lync, as per version 1.6.0 of the Management
        /// Tool.
        /// </param>
        /// <returns>
        /// The configuration of the event logging level of CaldaVex for Lync, as per version 1.7.1 of the Management
        /// Tool.
        /// </returns>
        private static Model.LoggingLevel? UpgradeLoggingLevel(
            V169.Model.LoggingLevel? loggingLevel)
        {
            // A null logging level stays null in the upgraded configuration.
            if (loggingLevel == null)
            {
                return null;
            }

            switch (loggingLevel)
            {
                case V169.Model.LoggingLevel.Error:
                    return Model.LoggingLevel.Error;
                case V169.Model.LoggingLevel.Info:
                    return Model.LoggingLevel.Info;
                case V169.Model.LoggingLevel.Verbose:
                    return Model.LoggingLevel.Verbose;
                case V169.Model.LoggingLevel.Warning:
                    return Model.LoggingLevel.Warning;
            }

            // Any level other than the four mapped ones, including an out-of-range integer, is
            // rejected rather than defaulted.
            throw new ArgumentException(string.Format("Cannot upgrade unknown logging level '{0}'.", loggingLevel));
        }

        /// <summary>
        /// Upgrades the provided configuration of the Office Communications/Lync server as per CaldaVex for
        /// Lync version 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="ucmaServerVersion">
        /// The configuration of the Office Communications/Lync server of CaldaVex for Lync, as per version 1.6.0
        /// of the Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the Office Communications/Lync server of CaldaVex for Lync, as per version 1.7.1 of
        /// the Management Tool.
        /// </returns>
        private static Model.UcmaServerVersion? UpgradeUcmaServerVersion(
            V169.Model.UcmaServerVersion? ucmaServerVersion)
        {
            // A null server version stays null.
            if (ucmaServerVersion == null)
            {
                return null;
            }

            switch (ucmaServerVersion)
            {
                case V169.Model.UcmaServerVersion.Ocs2007R2:
                    return Model.UcmaServerVersion.Ocs2007R2;
                case V169.Model.UcmaServerVersion.Lync2010:
                    return Model.UcmaServerVersion.Lync2010;
                case V169.Model.UcmaServerVersion.Lync2013:
                    return Model.UcmaServerVersion.Lync2013;
                case V169.Model.UcmaServerVersion.SkypeForBusiness2015:
                    return Model.UcmaServerVersion.SkypeForBusiness2015;
            }

            // Server versions without a mapping above are rejected, so the upgraded configuration
            // only ever holds one of the four listed versions or null.
            throw new ArgumentException(
                string.Format("Cannot upgrade unknown UCMA server version '{0}'.", ucmaServerVersion));
        }

        /// <summary>
        /// Upgrades the provided configuration of the Windows authentication protocol as per CaldaVex for Lync version
        /// 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="windowsAuthenticationProtocol">
        /// The configuration of the Windows authentication protocol of CaldaVex for Lync, as per version 1.6.0 of
        /// the Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the Windows authentication protocol of CaldaVex for Lync, as per version 1.7.1 of
        /// the Management Tool.
        /// </returns>
        private static Model.WindowsAuthenticationProtocol? UpgradeWindowsAuthenticationProtocol(
            V169.Model.WindowsAuthenticationProtocol?
                windowsAuthenticationProtocol)
        {
            // A null protocol stays null.
            if (windowsAuthenticationProtocol == null)
            {
                return null;
            }

            switch (windowsAuthenticationProtocol)
            {
                case V169.Model.WindowsAuthenticationProtocol.Kerberos:
                    return Model.WindowsAuthenticationProtocol.Kerberos;
                case V169.Model.WindowsAuthenticationProtocol.Ntlm:
                    return Model.WindowsAuthenticationProtocol.Ntlm;
            }

            // Only Kerberos and Ntlm are carried across. Any other value stops the upgrade.
            throw new ArgumentException(
                string.Format(
                    "Cannot upgrade unknown web authentication method '{0}' as Windows authentication protocol.",
                    windowsAuthenticationProtocol));
        }

        /// <summary>
        /// Upgrades the provided configuration of the authentication mechanism as per CaldaVex for Lync version 1.6.0
        /// of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="authenticationMechanisms">
        /// The configuration of the authentication mechanism of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the authentication mechanism of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static IEnumerable<Model.AuthenticationMechanism> UpgradeAuthenticationMechanisms(
            IEnumerable<V169.Model.AuthenticationMechanism>
                authenticationMechanisms)
        {
            if (authenticationMechanisms != null)
            {
                // ToList forces every mechanism to be converted inside the try block of
                // UpgradeAsync. A lazily evaluated Select would throw its ArgumentException only
                // when later enumerated, outside that catch. An empty sequence yields an empty
                // list.
                return authenticationMechanisms.Select(UpgradeAuthenticationMechanism).ToList();
            }

            // A null sequence stays null rather than becoming an empty list.
            return null;
        }

        /// <summary>
        /// Upgrades the provided configuration of the authentication mechanism as per CaldaVex for
        /// Lync version 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="authenticationMechanism">
        /// The configuration of the authentication mechanism of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the authentication mechanism of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="authenticationMechanism"/> contains a value which this upgrader does not know how to
        /// upgrade.
        /// </exception>
        private static Model.AuthenticationMechanism UpgradeAuthenticationMechanism(
            V169.Model.AuthenticationMechanism authenticationMechanism)
        {
            // The input is not nullable, so there is no null branch. Every element of the sequence
            // must match one of these three cases.
            switch (authenticationMechanism)
            {
                case V169.Model.AuthenticationMechanism.Password:
                    return Model.AuthenticationMechanism.Password;
                case V169.Model.AuthenticationMechanism.PreAuthenticatedHttpHeader:
                    return Model.AuthenticationMechanism.PreAuthenticatedHttpHeader;
                case V169.Model.AuthenticationMechanism.Windows:
                    return Model.AuthenticationMechanism.Windows;
            }

            // One unknown mechanism rejects the whole sequence and, through the caller, the whole
            // upgrade.
            throw new ArgumentException(
                string.Format(
                    "Cannot upgrade unknown authentication mechanism '{0}'.", authenticationMechanism));
        }

        /// <summary>
        /// Upgrades the provided configuration of the SIP authentication protocol as per CaldaVex for Lync version 1.6.0
        /// of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="sipAuthenticationProtocol">
        /// The configuration of the SIP authentication protocol of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the SIP authentication protocol of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.SipAuthenticationProtocol? UpgradeSipAuthenticationProtocol(
            V169.Model.SipAuthenticationProtocol? sipAuthenticationProtocol)
        {
            // A null protocol stays null.
            if (sipAuthenticationProtocol == null)
            {
                return null;
            }

            switch (sipAuthenticationProtocol)
            {
                case V169.Model.SipAuthenticationProtocol.Kerberos:
                    return Model.SipAuthenticationProtocol.Kerberos;
                case V169.Model.SipAuthenticationProtocol.Ntlm:
                    return Model.SipAuthenticationProtocol.Ntlm;
            }

            // Only Kerberos and Ntlm are carried across. Any other value stops the upgrade.
            throw new ArgumentException(
                string.Format("Cannot upgrade unknown SIP authentication protocol '{0}'.", sipAuthenticationProtocol));
        }

        /// <summary>
        /// Upgrades the provided configuration of the certificate search criteria as per CaldaVex for Lync version
        /// 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="certificateSearchCriteria">
        /// The configuration of the certificate search criteria of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the certificate search criteria of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.CertificateSearchCriteria UpgradeCertificateSearchCriteria(
            V169.Model.CertificateSearchCriteria certificateSearchCriteria)
        {
            // A null criteria stays null. This lets the signing-certificate fallback see that a
            // certificate was not set.
            if (certificateSearchCriteria == null)
            {
                return null;
            }

            // The four search fields are carried across without conversion.
            var current = new Model.CertificateSearchCriteria(
                certificateSearchCriteria.FindValue,
                certificateSearchCriteria.FindType,
                certificateSearchCriteria.StoreLocation,
                certificateSearchCriteria.StoreName);

            return current;
        }

        /// <summary>
        /// Upgrades the provided configuration of the Foundation API authentication method as per CaldaVex for Lync
        /// version 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="foundationApiAuthenticationMethod">
        /// The configuration of the Foundation API authentication method of CaldaVex for Lync, as per version 1.6.0
        /// of the Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the Foundation API authentication method of CaldaVex for Lync, as per version 1.7.1
        /// of the Management Tool.
        /// </returns>
        private static Model.FoundationApiAuthenticationMethod? UpgradeFoundationApiAuthenticationMethod(
            V169.Model.FoundationApiAuthenticationMethod?
                foundationApiAuthenticationMethod)
        {
            // A null method stays null.
            if (foundationApiAuthenticationMethod == null)
            {
                return null;
            }

            switch (foundationApiAuthenticationMethod)
            {
                case V169.Model.FoundationApiAuthenticationMethod.Manual:
                    return Model.FoundationApiAuthenticationMethod.Manual;
                case V169.Model.FoundationApiAuthenticationMethod.Ntlm:
                    return Model.FoundationApiAuthenticationMethod.Ntlm;
                case V169.Model.FoundationApiAuthenticationMethod.Windows:
                    return Model.FoundationApiAuthenticationMethod.Windows;
            }

            // Only Manual, Ntlm and Windows are mapped. Anything else is rejected.
            throw new ArgumentException(
                string.Format(
                    "Cannot upgrade unknown Foundation API authentication method '{0}'.",
                    foundationApiAuthenticationMethod));
        }

        /// <summary>
        /// Upgrades the provided configuration of the mobile chat platform identifier as per CaldaVex for Lync version
        /// 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="mobileChatPlatformIdentifier">
        /// The configuration of the mobile chat platform identifier of CaldaVex for Lync, as per version 1.6.0 of
        /// the Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the mobile chat platform identifier of CaldaVex for Lync, as per version 1.7.1 of
        /// the Management Tool.
        /// </returns>
        private static Model.MobileChatPlatformIdentifier? UpgradeMobileChatPlatformIdentifier(
            V169.Model.MobileChatPlatformIdentifier mobileChatPlatformIdentifier)
        {
            // The input is not nullable, so there is no null branch. The return type is nullable,
            // but this method either returns one of the two platforms or throws.
            switch (mobileChatPlatformIdentifier)
            {
                case V169.Model.MobileChatPlatformIdentifier.Android:
                    return Model.MobileChatPlatformIdentifier.Android;
                case V169.Model.MobileChatPlatformIdentifier.Apple:
                    return Model.MobileChatPlatformIdentifier.Apple;
            }

            // An unknown platform rejects the whole platform list and the upgrade with it.
            throw new ArgumentException(
                string.Format("Cannot upgrade unknown Mobile Chat platform '{0}'.", mobileChatPlatformIdentifier));
        }

        /// <summary>
        /// Upgrades the provided configuration of the web client theme as per CaldaVex for Lync version 1.6.0
        /// of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="webClientTheme">
        /// The configuration of the web client theme of CaldaVex for Lync, as per version 1.6.0 of the Management
        /// Tool.
        /// </param>
        /// <returns>
        /// The configuration of the web client theme of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.WebClientTheme? UpgradeWebClientTheme(
            V169.Model.WebClientTheme? webClientTheme)
        {
            // A null theme stays null.
            if (webClientTheme == null)
            {
                return null;
            }

            switch (webClientTheme)
            {
                case V169.Model.WebClientTheme.Classic:
                    return Model.WebClientTheme.Classic;
                case V169.Model.WebClientTheme.Lync:
                    return Model.WebClientTheme.Lync;
            }

            // Only Classic and Lync themes are carried across.
            throw new ArgumentException(
                string.Format("Cannot upgrade unknown web client theme '{0}'.", webClientTheme));
        }

        /// <summary>
        /// Upgrades the provided configuration of the web client view as per CaldaVex for Lync version 1.6.0
        /// of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="webClientView">
        /// The configuration of the web client view of CaldaVex for Lync, as per version 1.6.0 of the Management
        /// Tool.
        /// </param>
        /// <returns>
        /// The configuration of the web client view of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.WebClientView? UpgradeWebClientView(
            V169.Model.WebClientView? webClientView)
        {
            // A null view stays null.
            if (webClientView == null)
            {
                return null;
            }

            switch (webClientView)
            {
                case V169.Model.WebClientView.Classic:
                    return Model.WebClientView.Classic;
                case V169.Model.WebClientView.Streams:
                    return Model.WebClientView.Streams;
            }

            // Only Classic and Streams views are carried across.
            throw new ArgumentException(
                string.Format("Cannot convert unknown web client view '{0}'.", webClientView));
        }

        /// <summary>
        /// Upgrades the provided configuration of the General subsystem as per CaldaVex for Lync version 1.6.0
        /// of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="previous">
        /// The configuration of the General subsystem of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the General subsystem of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.GeneralConfiguration UpgradeGeneralConfiguration(
            V169.Model.GeneralConfiguration previous)
        {
            var logFileLocation = previous.LogFileLocation;
            // The logging level goes through the enum mapping. Every other general setting is
            // copied unchanged.
            var loggingLevel = UpgradeLoggingLevel(previous.LoggingLevel);
            var infoServicePort = previous.InfoServicePort;
            var maximumConcurrentDownloads = previous.MaximumConcurrentDownloads;
            var maximumConcurrentUploads = previous.MaximumConcurrentUploads;
            var maximumUploadFileSizeInKb = previous.MaximumUploadFileSizeInKb;
            var isInstantMessagingDisabled = previous.IsInstantMessagingDisabled;
            var isComposingStateEnabled = previous.IsComposingStateEnabled;
            var maximumMessageLength = previous.MaximumMessageLength;
            var maximumStoryLength = previous.MaximumStoryLength;
            var licenseToken = previous.LicenseToken;
            var isHttpProxyEnabled = previous.IsHttpProxyEnabled;
            var useSystemDefaultProxy = previous.UseSystemDefaultProxy;
            var proxyAddress = previous.ProxyAddress;
            var proxyBypassList = previous.ProxyBypassList;

            // loggingLevel comes before logFileLocation here, the reverse of the reading order
            // above. The arguments must follow the constructor's parameter order.
            var current = new Model.GeneralConfiguration(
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
                licenseToken,
                isHttpProxyEnabled,
                useSystemDefaultProxy,
                proxyAddress,
                proxyBypassList);

            return current;
        }

        /// <summary>
        /// Upgrades the provided configuration of the UCMA Host Adaptor subsystem as per CaldaVex for Lync version
        /// 1.6.0 of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="previous">
        /// The configuration of the UCMA Host Adaptor subsystem of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the UCMA Host Adaptor subsystem of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.UcmaAdaptorConfiguration UpgradeUcmaAdaptorConfiguration(
            V169.Model.UcmaAdaptorConfiguration previous)
        {
            var isAutoProvisioningEnabled = previous.IsAutoProvisioningEnabled;
            var applicationId = previous.AutoProvisioningApplicationId;
            // The server version goes through the enum mapping, so an unknown version rejects the
            // upgrade here.
            var ucmaServerVersion = UpgradeUcmaServerVersion(previous.ServerVersion);
            var ucmaHostname = previous.ServerName;
            var ucmaPort = previous.ServerPort;
            var ucmaListenPort = previous.ListenPort;
            // This upgraded certificate is later read back by the web client step as the
            // signing-certificate fallback.
            var ucmaCertificate = UpgradeCertificateSearchCriteria(previous.Certificate);
            var isGroupChatAutoProvisioningEnabled = previous.IsGroupChatAutoProvisioningEnabled;
            var groupChatSdkServerAddress = previous.LookupServerAddress;
            var useActiveDirectoryAutodiscovery = previous.IsActiveDirectoryAutodiscoveryEnabled;
            var activeDiscoveryForestName = previous.ActiveDirectoryForestName;
            var ldapServerHostname = previous.ActiveDirectoryServerName;
            var useDefaultLdapPort = previous.UseDefaultActiveDirectoryServerPort;
            var ldapPort = previous.ActiveDirectoryServerPort;
            var useDefaultNamingContext = previous.UseDefaultActiveDirectoryNamingContext;
            var namingContext = previous.ActiveDirectoryNamingContext;
            var searchFilter = previous.ActiveDirectorySearchFilter;
            var restrictByGroupMembership = previous.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            var restrictedGroupDistinguishedName = previous.ActiveDirectoryRestrictedGroupDistinguishedName;
            var localPreferencesRepositoryDirectory = previous.LocalPreferencesRepositoryDirectory;
            var ucmaServerHost = previous.LocalServerHostname;
            var isDebugEnabled = previous.IsDebugEnabled;
            var isDebugTransportSecure = previous.IsDebugTransportSecure;
            // The debug protocol is mapped through the SIP protocol enum. An unknown value rejects
            // the upgrade.
            var debugAuthenticationProtocol = UpgradeSipAuthenticationProtocol(previous.DebugAuthenticationProtocol);
            var groupChatSdkLoggingEnabled = previous.GroupChatSdkLoggingEnabled;
            // Conversation history is always disabled in the upgraded adaptor configuration,
            // whatever the previous configuration held.
            var isConversationHistoryEnabled = false;
            var activeDirectoryDefaultDomain = previous.ActiveDirectoryDefaultDomain;

            // activeDirectoryDefaultDomain is passed between searchFilter and
            // restrictByGroupMembership, not in the order it is read. Keep the argument order
            // matched to the constructor, because adjacent string and bool parameters would accept
            // a swapped value without error.
            var current = new Model.UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled,
                applicationId,
                ucmaServerVersion,
                ucmaHostname,
                ucmaPort,
                ucmaListenPort,
                ucmaCertificate,
                isGroupChatAutoProvisioningEnabled,
                groupChatSdkServerAddress,
                useActiveDirectoryAutodiscovery,
                activeDiscoveryForestName,
                ldapServerHostname,
                useDefaultLdapPort,
                ldapPort,
                useDefaultNamingContext,
                namingContext,
                searchFilter,
                activeDirectoryDefaultDomain,
                restrictByGroupMembership,
                restrictedGroupDistinguishedName,
                localPreferencesRepositoryDirectory,
                ucmaServerHost,
                isDebugEnabled,
                isDebugTransportSecure,
                debugAuthenticationProtocol,
                groupChatSdkLoggingEnabled,
                isConversationHistoryEnabled);

            return current;
        }

        /// <summary>
        /// Upgrades the provided configuration of the Foundation API feature as per CaldaVex for Lync version 1.6.0
        /// of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="previous">
        /// The configuration of the Foundation API feature of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the Foundation API feature of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.FoundationApiFeatureConfiguration UpgradeFoundationApiFeatureConfiguration(
            V169.Model.FoundationApiFeatureConfiguration previous)
        {
            var superUser = previous.SuperUser;
            var authenticationMethod = UpgradeFoundationApiAuthenticationMethod(previous.AuthenticationMethod);
            var port = previous.Port;
            // A null HTTPS certificate is kept as null. This is independent of the web client's
            // own HTTPS certificate.
            var certificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var useHttps = previous.UseHttps;
            var encryptionKey = previous.EncryptionKey;

            var current = new Model.FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                certificate,
                useHttps,
                encryptionKey);

            return current;
        }

        /// <summary>
        /// Upgrades the provided configuration of the Mobile Chat feature as per CaldaVex for Lync version 1.6.0 of
        /// the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="previous">
        /// The configuration of the Mobile Chat feature of CaldaVex for Lync, as per version 1.6.0 of the Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the Mobile Chat feature of CaldaVex for Lync, as per version 1.7.1 of the Management Tool.
        /// </returns>
        private static Model.MobileChatFeatureConfiguration UpgradeMobileChatFeatureConfiguration(
            V169.Model.MobileChatFeatureConfiguration previous)
        {
            var hostname = previous.Hostname;
            var fileServerProxyBaseUrl = previous.FileServerProxyBaseUrl;
            // A null platform list stays null. ToList runs the mapping immediately, so an unknown
            // platform throws here, inside the caller's try block. An empty list yields an empty
            // list.
            var platforms = previous.SupportedPlatforms?.Select(UpgradeMobileChatPlatformIdentifier)
                .Where(identifier => identifier != null)
                .Select(identifier => identifier.GetValueOrDefault()).ToList();
            var socketServerPort = previous.SocketServerPort;
            var socketServerCertificate = UpgradeCertificateSearchCriteria(previous.SocketServerCertificate);
            var sessionServicePort = previous.SessionServicePort;
            var sessionServiceCertificate = UpgradeCertificateSearchCriteria(previous.SessionServiceCertificate);
            var identificationServicePort = previous.IdentificationServicePort;
            var identificationServiceCertificate = UpgradeCertificateSearchCriteria(
                previous.IdentificationServiceCertificate);
            var apnsCertificate = UpgradeCertificateSearchCriteria(previous.ApnsCertificate);
            var apnsHostname = previous.ApnsHostname;
            var apnsPort = previous.ApnsPort;
            var isApnsCertificateRevocationCheckDisabled = previous.IsApnsCertificateRevocationCheckDisabled;
            var androidPushServiceUrl = previous.AndroidPushServiceUrl;
            var isLongpollingEnabled = previous.IsLongpollingEnabled;
            var socketServerSecurityEnabled = previous.SocketServerSecurityEnabled;
            var sessionServiceSecurityEnabled = previous.SessionServiceSecurityEnabled;
            var identificationServiceSecurityEnabled = previous.IdentificationServiceSecurityEnabled;
            var sessionServiceOverrideConfiguration = previous.SessionServiceOverrideConfiguration;
            var poolingEnabled = previous.PoolingEnabled;
            var poolingConnectionString = previous.PoolingConnectionString;
            var sessionExpirationEnabled = previous.SessionExpirationEnabled;
            var sessionExpirationTimeoutInterval = previous.SessionExpirationTimeoutInterval;
            // The copy/paste-disabled flag keeps its previous value.
            var copyPasteDisabled = previous.CopyPasteDisabled;
            var notificationMessagePreviewDisabled = previous.NotificationMessagePreviewDisabled;
            var notificationConversationInformationDisabled = previous.NotificationConversationInformationDisabled;

            // The constructor is positional, and its order differs from the order in which the
            // values are read above. Many neighbouring parameters share a type (ports, bools,
            // certificates), so misplacing one compiles without error.
            var current = new Model.MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                fileServerProxyBaseUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityEnabled,
                socketServerCertificate,
                identificationServiceSecurityEnabled,
                identificationServiceCertificate,
                sessionServiceOverrideConfiguration,
                sessionServiceSecurityEnabled,
                sessionServiceCertificate,
                platforms,
                apnsCertificate,
                apnsHostname,
                apnsPort,
                isApnsCertificateRevocationCheckDisabled,
                isLongpollingEnabled,
                androidPushServiceUrl,
                poolingEnabled,
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutInterval,
                copyPasteDisabled,
                notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled);

            return current;
        }

        /// <summary>
        /// Upgrades the provided configuration of the CaldaVex Web Client feature as per CaldaVex for Lync version 1.6.0
        /// of the Management Tool into its equivalent as per version 1.7.1.
        /// </summary>
        /// <param name="previous">
        /// The configuration of the CaldaVex Web Client feature of CaldaVex for Lync, as per version 1.6.0 of the
        /// Management Tool.
        /// </param>
        /// <param name="ucmaAdaptorConfiguration">
        /// The configuration of the UCMA Host Adaptor subsystem of CaldaVex for Lync, as per version 1.7.1 of
        /// the Management Tool.
        /// </param>
        /// <returns>
        /// The configuration of the CaldaVex Web Client feature of CaldaVex for Lync, as per version 1.7.1 of the
        /// Management Tool.
        /// </returns>
        private static Model.WebClientFeatureConfiguration UpgradeWebClientFeatureConfiguration(
            V169.Model.WebClientFeatureConfiguration previous,
            Model.UcmaAdaptorConfiguration ucmaAdaptorConfiguration)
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
            var useHttps = previous.UseHttps;
            var port = previous.Port;
            // This criteria is both stored as the web client HTTPS certificate and offered first
            // as the signing certificate.
            var httpsCertificate = UpgradeCertificateSearchCriteria(previous.HttpsCertificate);
            var enableThreading = previous.EnableThreading;
            var enableProfilePictures = previous.EnableProfilePictures;
            var enableVersionSwitching = previous.EnableVersionSwitching;
            var sessionTimeoutInSeconds = previous.SessionTimeoutInSeconds;
            var welcomeMessageText = previous.WelcomeMessageText;
            var welcomeMessageLink = previous.WelcomeMessageLink;
            var theme = UpgradeWebClientTheme(previous.Theme);
            var view = UpgradeWebClientView(previous.View);
            var logoutWhenIdle = previous.LogoutWhenIdle;
            var idleTimeout = previous.IdleTimeout;
            // The mechanisms are converted eagerly. A null list stays null.
            var authenticationMechanisms = UpgradeAuthenticationMechanisms(previous.AuthenticationMechanisms);
            var windowsAuthenticationProtocol = UpgradeWindowsAuthenticationProtocol(
                previous.WindowsAuthenticationProtocol);
            var preAuthenticatedHttpHeaderName = previous.PreAuthenticatedHttpHeaderName;
            // Both arguments are criteria that have already been upgraded. A null criteria from
            // UpgradeCertificateSearchCriteria counts as "not set" for the fallback.
            var authenticationTokenSigningCertificate = UpgradeAuthenticationTokenSigningCertificate(
                httpsCertificate,
                ucmaAdaptorConfiguration.Certificate);
            // Authentication mechanism selection is always off after this upgrade, whatever the
            // previous configuration held.
            var isAuthenticationMechanismSelectionEnabled = false;

            // The arguments are positional up to the named ones at the end. Several adjacent
            // parameters share a type (strings, bools, timeouts), so a reordering would compile
            // and silently swap settings.
            var current = new Model.WebClientFeatureConfiguration(
                authenticationMethod,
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
                useHttps,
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
                logoutWhenIdle,
                idleTimeout,
                authenticationMechanisms,
                windowsAuthenticationProtocol,
                preAuthenticatedHttpHeaderName,
                authenticationTokenSigningCertificate,
                logOffRedirectUrl: null,
                authenticationFailureRedirectUrl: null,
                isAuthenticationMechanismSelectionEnabled: isAuthenticationMechanismSelectionEnabled);

            return current;
        }
    }
}
