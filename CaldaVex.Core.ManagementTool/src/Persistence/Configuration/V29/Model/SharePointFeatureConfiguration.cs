/*
 * Immutable holder for the SharePoint settings: a port, the single sign-on certificate search
 * criteria and the authorised hosts, all stored as passed. The host sequence is kept by reference,
 * not copied.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29.Model
{
    internal sealed class SharePointFeatureConfiguration
    {
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts)
        {
            this.Port = port;
            this.SingleSignOnCertificate = singleSignOnCertificate;
            this.AuthorizedHosts = authorizedHosts;
        }

        public int? Port { get; private set; }
        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }
        public IEnumerable<string> AuthorizedHosts { get; private set; }
    }
}
