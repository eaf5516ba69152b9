/*
 * An immutable record of web client settings: the constructor copies each of its thirteen
 * arguments into a get-only property, with no validation, defaults or conversion. Value-type
 * settings are nullable and the rest are references, so any setting can be absent, and a reader of
 * this model must check each one before use.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    using System.Collections.Generic;

    internal sealed class WebClientFeatureConfiguration
    {
        public WebClientFeatureConfiguration(
            int? longPollingSessionTimeoutInSeconds,
            bool? disableHttps,
            int? port,
            CertificateSearchCriteria httpsCertificate,
            int? sessionTimeoutInSeconds,
            IEnumerable<AuthenticationMechanism> authenticationMechanisms,
            WindowsAuthenticationProtocol? windowsAuthenticationProtocol,
            string preAuthenticatedHttpHeaderName,
            CertificateSearchCriteria authenticationTokenSigningCertificate,
            string logOffRedirectUrl,
            string authenticationFailureRedirectUrl,
            bool? isAuthenticationMechanismSelectionEnabled,
            string webServiceBasePath)
        {
            LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
            DisableHttps = disableHttps;
            Port = port;
            HttpsCertificate = httpsCertificate;
            SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            // The caller's sequence is stored by reference, not copied, so a lazily evaluated or
            // later-modified sequence is seen as it is at the time this property is enumerated.
            AuthenticationMechanisms = authenticationMechanisms;
            WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
            PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
            AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            LogOffRedirectUrl = logOffRedirectUrl;
            AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
            IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
            WebServiceBasePath = webServiceBasePath;
        }

        /// <summary>
        /// Null is kept exactly as passed in. Consumers must test HasValue rather than assume a
        /// number.
        /// </summary>
        public int? LongPollingSessionTimeoutInSeconds { get; }

        public bool? DisableHttps { get; }

        public int? Port { get; }

        public CertificateSearchCriteria HttpsCertificate { get; }

        public int? SessionTimeoutInSeconds { get; }

        public IEnumerable<AuthenticationMechanism> AuthenticationMechanisms { get; }

        public WindowsAuthenticationProtocol? WindowsAuthenticationProtocol { get; }

        public string PreAuthenticatedHttpHeaderName { get; }

        public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; }

        public string LogOffRedirectUrl { get; }

        public string AuthenticationFailureRedirectUrl { get; }

        public bool? IsAuthenticationMechanismSelectionEnabled { get; }

        public string WebServiceBasePath { get; }
    }
}
