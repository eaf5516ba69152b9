namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The SharePointFeatureConfiguration encapsulates Core Host SharePoint feature configuration.
    /// </summary>
    internal sealed class SharePointFeatureConfiguration
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="SharePointFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="port">
        /// The TCP port to receive requests on.
        /// </param>
        /// <param name="singleSignOnCertificate">
        /// The search criteria for the single sign-on X509 certificate.
        /// </param>
        /// <param name="authorizedHosts">
        /// The host names that are authorized to call the service.
        /// </param>
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts)
        {
            this.Port = port;
            this.SingleSignOnCertificate = singleSignOnCertificate;
            // The host list is stored by reference, with no copy and no check for duplicates.
            this.AuthorizedHosts = authorizedHosts;
        }

        /// <summary>
        /// Gets the TCP port to receive requests on.
        /// </summary>
        public int? Port
        {
            get; private set;
        }

        /// <summary>
        /// Gets the search criteria for the single sign-on X509 certificate.
        /// </summary>
        public CertificateSearchCriteria SingleSignOnCertificate
        {
            get; private set;
        }

        /// <summary>
        /// Gets the host names that are authorized to call the service.
        /// </summary>
        public IEnumerable<string> AuthorizedHosts
        {
            get; private set;
        }
    }
}
