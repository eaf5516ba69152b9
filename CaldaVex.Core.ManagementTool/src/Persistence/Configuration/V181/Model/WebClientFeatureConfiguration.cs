/*
 * Holds the web client section, set once in the constructor and only read afterwards. It covers
 * long-polling and session timeouts in seconds, an HTTPS switch, the port and HTTPS certificate
 * lookup, and the allowed authentication mechanisms. It also covers the Windows authentication
 * protocol, a pre-authenticated header name, a token-signing certificate lookup, the log-off and
 * failure redirect URLs, and a web service base path.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model
{
    /// <summary>
    /// Represents all the values within the web-client feature configuration section.
    /// </summary>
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
            // Both timeouts are stored in seconds as given, so 300 means five minutes, and no
            // conversion or range check happens here.
            this.LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
            // DisableHttps is not linked to HttpsCertificate, so a certificate lookup may be
            // present while HTTPS is switched off.
            this.DisableHttps = disableHttps;
            this.Port = port;
            this.HttpsCertificate = httpsCertificate;
            this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            // AuthenticationMechanisms keeps the caller's sequence, whether null, empty or
            // populated; IsAuthenticationMechanismSelectionEnabled is a separate flag that this
            // class does not tie to the number of mechanisms.
            this.AuthenticationMechanisms = authenticationMechanisms;
            this.WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
            this.PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
            this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            this.LogOffRedirectUrl = logOffRedirectUrl;
            this.AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
            this.IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
            this.WebServiceBasePath = webServiceBasePath;
        }

        public int? LongPollingSessionTimeoutInSeconds { get; private set; }
        
        public bool? DisableHttps { get; private set; }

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
