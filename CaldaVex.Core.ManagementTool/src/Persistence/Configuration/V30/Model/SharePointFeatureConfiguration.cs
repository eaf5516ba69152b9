/*
 * Holds the SharePoint feature settings: a nullable port, the certificate search criteria for
 * single sign-on, and the authorized host names. All are fixed at construction, and the host
 * sequence is kept by reference rather than copied.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30.Model
{
    internal sealed class SharePointFeatureConfiguration
    {
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts)
        {
            Port = port;
            SingleSignOnCertificate = singleSignOnCertificate;
            AuthorizedHosts = authorizedHosts;
        }

        public int? Port { get; private set; }
        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }
        public IEnumerable<string> AuthorizedHosts { get; private set; }
    }
}
