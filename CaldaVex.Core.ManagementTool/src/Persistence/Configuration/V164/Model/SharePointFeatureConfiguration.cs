using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
{
    /// <summary>
    /// Intranet integration settings. AuthorizedHosts is a host list, for example one parsed from
    /// comma separated text.
    /// </summary>
    internal sealed class SharePointFeatureConfiguration
    {
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, 
            IEnumerable<string> authorizedHosts)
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
