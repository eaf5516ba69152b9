/*
 * Holds the SharePoint feature settings: a nullable port, search criteria for the single sign-on
 * certificate and the authorized host names, all stored as given.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal sealed class SharePointFeatureConfiguration
    {
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts)
        {
            Port = port;
            SingleSignOnCertificate = singleSignOnCertificate;
            AuthorizedHosts = authorizedHosts;
        }

        public int? Port
        {
            get;
            private set;
        }

        public CertificateSearchCriteria SingleSignOnCertificate
        {
            get;
            private set;
        }

        /// <summary>
        /// The host sequence is kept by reference, not copied, and it may be null.
        /// </summary>
        public IEnumerable<string> AuthorizedHosts
        {
            get;
            private set;
        }
    }
}
