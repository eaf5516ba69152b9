using System;
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model
{
    /// <summary>
    /// SharePoint feature settings: listening port, single sign-on certificate and host list.
    /// </summary>
    internal sealed class SharePointFeatureConfiguration
    {
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<String> authorizedHosts)
        {
            Port = port;
            SingleSignOnCertificate = singleSignOnCertificate;
            // The sequence is kept as given, typically from ParseAsCollection, so empty host
            // entries are already removed.
            AuthorizedHosts = authorizedHosts;
        }

        public int? Port { get; private set; }

        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

        public IEnumerable<String> AuthorizedHosts { get; private set; }
    }
}
