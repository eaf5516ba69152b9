/*
 * Holds the SharePoint section of a configuration, stored exactly as passed to the constructor.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model
{
    internal sealed class SharePointFeatureConfiguration
    {
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts)
        {
            this.Port = port;
            this.SingleSignOnCertificate = singleSignOnCertificate;
            // The host sequence is kept by reference, so an empty sequence stays empty and null
            // stays null.
            this.AuthorizedHosts = authorizedHosts;
        }

        public int? Port { get; private set; }

        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

        public IEnumerable<string> AuthorizedHosts { get; private set; }
    }
}
