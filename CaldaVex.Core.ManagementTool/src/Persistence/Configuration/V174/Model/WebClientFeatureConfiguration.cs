/*
 * Holds the web client section: long-polling and session timeouts, the HTTPS flag and port with a
 * certificate lookup, authentication mechanisms and Windows protocol, and a pre-authenticated
 * header name. It also holds a token-signing certificate, log-off and failure redirect URLs, and
 * the service base path. Values are stored as passed, without checks.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model
{
    using System.Collections.Generic;

    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// Two CertificateSearchCriteria and two adjacent redirect URL strings can be swapped
        /// without a compile error, so follow the declared order.
        /// </summary>
        public WebClientFeatureConfiguration(int? longPollingSessionTimeoutInSeconds, bool? useHttps, int? port, CertificateSearchCriteria httpsCertificate, int? sessionTimeoutInSeconds, IEnumerable<AuthenticationMechanism> authenticationMechanisms, WindowsAuthenticationProtocol? windowsAuthenticationProtocol, string preAuthenticatedHttpHeaderName, CertificateSearchCriteria authenticationTokenSigningCertificate, string logOffRedirectUrl, string authenticationFailureRedirectUrl, bool? isAuthenticationMechanismSelectionEnabled, string webServiceBasePath)
        {
            // The seconds unit comes only from the names of both timeouts; nothing here converts
            // or bounds them.
            this.LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
            this.UseHttps = useHttps;
            this.Port = port;
            this.HttpsCertificate = httpsCertificate;
            this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            // The mechanisms are kept by reference without ToList. A deferred query passed in
            // therefore runs again each time AuthenticationMechanisms is enumerated.
            this.AuthenticationMechanisms = authenticationMechanisms;
            this.WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
            this.PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
            this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            this.LogOffRedirectUrl = logOffRedirectUrl;
            this.AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
            // This selection flag is stored apart from the mechanism list, and nothing here checks
            // that the list holds more than one entry when the flag is set.
            this.IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
            this.WebServiceBasePath = webServiceBasePath;
        }

        public int? LongPollingSessionTimeoutInSeconds { get; private set; }

        public bool? UseHttps { get; private set; }

        public int? Port { get; private set; }

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public int? SessionTimeoutInSeconds { get; private set; }

        public IEnumerable<AuthenticationMechanism> AuthenticationMechanisms { get; private set; }

        public WindowsAuthenticationProtocol? WindowsAuthenticationProtocol { get; private set; }

        public string PreAuthenticatedHttpHeaderName { get; private set; }

        public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; private set; }

        public string LogOffRedirectUrl { get; private set; }

        public string AuthenticationFailureRedirectUrl { get; private set; }

        public bool? IsAuthenticationMechanismSelectionEnabled { get; private set; }

        public string WebServiceBasePath { get; private set; }
    }
}
