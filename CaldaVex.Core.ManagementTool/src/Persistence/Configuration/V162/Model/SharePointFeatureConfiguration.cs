using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model
{
    /// <summary>
    /// SharePoint settings. AuthorizedHosts is kept as the sequence passed in.
    /// </summary>
    internal sealed class SharePointFeatureConfiguration
    {
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate,
            IEnumerable<string> authorizedHosts)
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
