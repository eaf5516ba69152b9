/*
 * Holds the web client feature settings: the port, the HTTPS switch and its certificate lookup,
 * the session and long-polling timeouts, and the allowed authentication mechanisms and Windows
 * protocol. They also include a pre-authenticated header name, a token signing certificate,
 * redirect URLs for log-off and authentication failure, whether the mechanism can be selected, and
 * the web service base path. The constructor sets every property once through private setters,
 * storing nullable and reference values as given.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// There are thirteen positional parameters. Both timeouts are int?, both certificate
        /// lookups are CertificateSearchCriteria and both redirect URLs are strings, so swapping
        /// either member of a pair still compiles.
        /// </summary>
        public WebClientFeatureConfiguration(int? longPollingSessionTimeoutInSeconds,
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
            // Both timeouts carry seconds in their names and are stored without a range check, so
            // zero or negative values pass through.
            LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
            UseHttps = useHttps;
            Port = port;
            HttpsCertificate = httpsCertificate;
            SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            // The mechanism sequence is kept by reference without being enumerated, so an empty or
            // lazily built sequence is not detected here.
            AuthenticationMechanisms = authenticationMechanisms;
            WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
            PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
            AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            LogOffRedirectUrl = logOffRedirectUrl;
            AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
            IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
            WebServiceBasePath = webServiceBasePath;
        }

        #region Properties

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

        #endregion
    }
}
