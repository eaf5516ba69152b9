/*
 * Holds the web client feature settings: long-polling and session timeouts in seconds, the HTTPS
 * port and certificate, the accepted authentication mechanisms with the Windows protocol and
 * pre-authenticated header name, a token signing certificate, redirect URLs and the web service
 * base path. All 13 values are stored as passed, with no defaults or checks.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        #region Constructors

        public WebClientFeatureConfiguration(
            int? longPollingTimeoutInSeconds,
            bool? useHttps,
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
            // Both timeouts keep the seconds unit given by their names, and zero or negative
            // values are not rejected here.
            LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            UseHttps = useHttps;
            Port = port;
            // The HTTPS certificate criteria are kept whatever UseHttps holds.
            HttpsCertificate = httpsCertificate;
            SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            // Only the IEnumerable reference is kept; mechanisms are not deduplicated or
            // materialised, so a deferred query is re-evaluated each time AuthenticationMechanisms
            // is enumerated.
            AuthenticationMechanisms = authenticationMechanisms;
            WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
            PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
            AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            // The redirect URLs and WebServiceBasePath are plain strings; they are not parsed as
            // URIs or normalised here.
            LogOffRedirectUrl = logOffRedirectUrl;
            AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
            IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
            WebServiceBasePath = webServiceBasePath;
        }

        #endregion Constructors

        #region Properties

        public int? LongPollingTimeoutInSeconds { get; private set; }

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

        #endregion Properties
    }
}
