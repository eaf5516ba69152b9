/*
 * Holds the web client feature section: long-polling and session timeouts, HTTPS use with its port
 * and certificate, the accepted authentication mechanisms and Windows protocol, a
 * pre-authenticated header name, a token signing certificate, redirect URLs and a base path. The
 * constructor sets all 13 values and nothing else can change them. No value is checked, so nulls,
 * empty strings and out-of-range numbers are kept as given.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        #region Constructors

        /// <summary>
        /// The int? parameters in first, third and fifth place (two timeouts and the port) accept
        /// each other's values. Passing them by position in the wrong order compiles and swaps them
        /// silently.
        /// </summary>
        public WebClientFeatureConfiguration(int? longPollingSessionTimeoutInSeconds, bool? useHttps, int? port, CertificateSearchCriteria httpsCertificate, int? sessionTimeoutInSeconds, IEnumerable<AuthenticationMechanism> authenticationMechanisms, WindowsAuthenticationProtocol? windowsAuthenticationProtocol, string preAuthenticatedHttpHeaderName, CertificateSearchCriteria authenticationTokenSigningCertificate, string logOffRedirectUrl, string authenticationFailureRedirectUrl, bool? isAuthenticationMechanismSelectionEnabled, string webServiceBasePath)
        {
            this.LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
            this.UseHttps = useHttps;
            this.Port = port;
            // Kept even when UseHttps is false or null.
            this.HttpsCertificate = httpsCertificate;
            this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            // Stored by reference. An empty sequence and null both pass through, and a deferred
            // query is re-run on each enumeration.
            this.AuthenticationMechanisms = authenticationMechanisms;
            this.WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
            this.PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
            this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            this.LogOffRedirectUrl = logOffRedirectUrl;
            this.AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
            this.IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
            this.WebServiceBasePath = webServiceBasePath;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stored as passed, with no conversion to a TimeSpan and no range check.
        /// </summary>
        public int? LongPollingSessionTimeoutInSeconds
        {
            get;
            private set;
        }

        public bool? UseHttps
        {
            get;
            private set;
        }

        public int? Port
        {
            get;
            private set;
        }

        public CertificateSearchCriteria HttpsCertificate
        {
            get;
            private set;
        }

        public int? SessionTimeoutInSeconds
        {
            get;
            private set;
        }

        public IEnumerable<AuthenticationMechanism> AuthenticationMechanisms
        {
            get;
            private set;
        }

        public WindowsAuthenticationProtocol? WindowsAuthenticationProtocol
        {
            get;
            private set;
        }

        public string PreAuthenticatedHttpHeaderName
        {
            get;
            private set;
        }

        public CertificateSearchCriteria AuthenticationTokenSigningCertificate
        {
            get;
            private set;
        }

        public string LogOffRedirectUrl
        {
            get;
            private set;
        }

        public string AuthenticationFailureRedirectUrl
        {
            get;
            private set;
        }

        public bool? IsAuthenticationMechanismSelectionEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Stored verbatim, with no leading or trailing slash added or removed.
        /// </summary>
        public string WebServiceBasePath
        {
            get;
            private set;
        }
        #endregion
    }
}
