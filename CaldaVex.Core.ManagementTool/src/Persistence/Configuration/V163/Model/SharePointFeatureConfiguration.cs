/*
 * Holds the SharePoint feature's port, single sign-on certificate search criteria and authorized
 * hosts, all fixed at construction.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    internal sealed class SharePointFeatureConfiguration
    {
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts)
        {
            this.Port = port;
            this.SingleSignOnCertificate = singleSignOnCertificate;
            // Keeps the caller's sequence reference rather than a copy, so later changes to a list
            // passed in show through.
            this.AuthorizedHosts = authorizedHosts;
        }

        public int? Port { get; private set; }

        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

        public IEnumerable<string> AuthorizedHosts { get; private set; }
    }
}
