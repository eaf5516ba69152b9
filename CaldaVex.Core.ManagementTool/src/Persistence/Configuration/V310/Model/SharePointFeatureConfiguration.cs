using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Class representing the SharePoint feature configuration
    /// </summary>
    internal sealed class SharePointFeatureConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SharePointFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="port">Port for SharePoint component.</param>
        /// <param name="singleSignOnCertificate">Certificate for single sign on.</param>
        /// <param name="authorizedHosts">Authorised hosts.</param>
        public SharePointFeatureConfiguration(
            int? port,
            CertificateSearchCriteria singleSignOnCertificate,
            IEnumerable<string> authorizedHosts)
        {
            // Null means the port was not supplied. No range check is made.
            this.Port = port;
            this.SingleSignOnCertificate = singleSignOnCertificate;
            // Stored as passed; a lazily evaluated sequence is not copied or materialised.
            this.AuthorizedHosts = authorizedHosts;
        }

        /// <summary>
        /// Gets the SharePoint port.
        /// </summary>
        public int? Port { get; private set; }

        /// <summary>
        /// Gets single sign on certificate.
        /// </summary>
        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

        /// <summary>
        /// Gets collection of authorised hosts.
        /// </summary>
        public IEnumerable<string> AuthorizedHosts { get; private set; }
    }
}
