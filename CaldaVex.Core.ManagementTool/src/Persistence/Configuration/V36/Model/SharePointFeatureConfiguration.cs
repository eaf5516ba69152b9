using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains the saved staging configuration settings relating to the SharePoint feature.
    /// </summary>
    internal sealed class SharePointFeatureConfiguration {
        /// <summary>
        /// Initialises a new instance of the <see cref="SharePointFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="port">The port used for listening to file requests.</param>
        /// <param name="singleSignOnCertificate">The certificate information for encrypted single sign-on communication.</param>
        /// <param name="authorizedHosts">The hosts authorized to make SharePoint file requests.</param>
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts) {
            // The authorized hosts are kept as an unvalidated sequence of host names or addresses.
            // A null sequence is stored as null.
            this.Port = port;
            this.SingleSignOnCertificate = singleSignOnCertificate;
            this.AuthorizedHosts = authorizedHosts;
        }

        /// <summary>
        /// Gets the port used for listening to file requests.
        /// </summary>
        public int? Port { get; private set; }

        /// <summary>
        /// Gets the certificate information for encrypted single sign-on communication.
        /// </summary>
        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

        /// <summary>
        /// Gets the authorized hosts.
        /// </summary>
        /// <remarks>
        /// The IP addresses or hostnames that are authorized to make SharePoint file requests to CaldaVex.
        /// </remarks>
        public IEnumerable<string> AuthorizedHosts { get; private set; }
    }
}
